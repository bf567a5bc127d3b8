// Stand-in for the Facebook SDK's FacebookClient: calls to Facebook's Graph API. Facebook cannot be
// reached from here, so every call fails as an unreachable service does.
using System.Net;

namespace Facebook
{
    public class FacebookClient
    {
        public FacebookClient(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; }

        public object Get(string path)
        {
            throw Unreachable();
        }

        public object Post(string path, object parameters)
        {
            throw Unreachable();
        }

        private static WebException Unreachable()
        {
            return new WebException("Facebook cannot be reached.", WebExceptionStatus.ConnectFailure);
        }
    }
}
