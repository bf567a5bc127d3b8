// Stand-in for Tweetinvi's static entry points (AuthFlow, Auth, User, Tweet): Twitter sign-in and
// posting. Twitter cannot be reached from here: credentials are only built, and every call that
// would go to Twitter fails.
using System.Net;
using Tweetinvi.Models;

namespace Tweetinvi
{
    public static class AuthFlow
    {
        public static IAuthenticationContext InitAuthentication(ConsumerCredentials appCredentials, string callbackUrl)
        {
            throw TwitterService.Unreachable();
        }

        public static ITwitterCredentials CreateCredentialsFromVerifierCode(string verifierCode, IAuthenticationContext authContext)
        {
            throw TwitterService.Unreachable();
        }
    }

    public static class Auth
    {
        public static ITwitterCredentials SetUserCredentials(string consumerKey, string consumerSecret, string userAccessToken, string userAccessSecret)
        {
            return new TwitterCredentials(userAccessToken, userAccessSecret);
        }

        public static void SetCredentials(ITwitterCredentials credentials)
        {
            // Nothing goes to Twitter here, so there is no session to hand the credentials to.
        }
    }

    public static class User
    {
        public static IAuthenticatedUser GetAuthenticatedUser(ITwitterCredentials credentials, object parameters)
        {
            throw TwitterService.Unreachable();
        }
    }

    public static class Tweet
    {
        public static void PublishTweetWithImage(string text, byte[] image)
        {
            throw TwitterService.Unreachable();
        }
    }

    internal static class TwitterService
    {
        public static WebException Unreachable()
        {
            return new WebException("Twitter cannot be reached.", WebExceptionStatus.ConnectFailure);
        }
    }
}
