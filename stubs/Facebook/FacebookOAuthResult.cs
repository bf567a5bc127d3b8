// Stand-in for the Facebook SDK's FacebookOAuthResult: the outcome of a Facebook sign-in as the code
// reads it, made from the parameters of the page Facebook sends the browser back to.
namespace Facebook
{
    public class FacebookOAuthResult
    {
        public FacebookOAuthResult(string accessToken, string error, string errorDescription)
        {
            AccessToken = accessToken;
            Error = error;
            ErrorDescription = errorDescription;
        }

        public bool IsSuccess => !string.IsNullOrEmpty(AccessToken);

        public string AccessToken { get; }

        public string Error { get; }

        public string ErrorDescription { get; }
    }
}
