// Stand-in for SmugMug.NET's models (Album, User, ImagePostResponse, OAuthCredentials, LoginType):
// the SmugMug account data as the code reads it.
namespace SmugMug.NET
{
    public enum LoginType
    {
        OAuth
    }

    public class OAuthCredentials
    {
        public OAuthCredentials(string consumerKey, string consumerSecret, string accessToken, string accessTokenSecret)
        {
        }
    }

    public class User
    {
        public string Name { get; }
    }

    public class Album
    {
        public string Name { get; }
    }

    public class ImagePostResponse
    {
    }
}
