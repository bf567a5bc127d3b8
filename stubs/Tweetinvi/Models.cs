// Stand-in for Tweetinvi.Models: the app and user credentials, the sign-in context and the signed-in
// user as the code reads them.
namespace Tweetinvi.Models
{
    public class ConsumerCredentials
    {
        public ConsumerCredentials(string consumerKey, string consumerSecret)
        {
        }
    }

    public interface ITwitterCredentials
    {
        string AccessToken { get; }

        string AccessTokenSecret { get; }
    }

    public class TwitterCredentials : ITwitterCredentials
    {
        public TwitterCredentials(string accessToken, string accessTokenSecret)
        {
            AccessToken = accessToken;
            AccessTokenSecret = accessTokenSecret;
        }

        public string AccessToken { get; }

        public string AccessTokenSecret { get; }
    }

    public interface IAuthenticationContext
    {
        string AuthorizationURL { get; }
    }

    public interface IAuthenticatedUser
    {
        string Name { get; }
    }
}
