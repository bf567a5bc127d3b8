// Stand-in for the Facebook SDK's FacebookOAuthResult: the outcome of a Facebook sign-in as the code
// reads it. Facebook sign-in cannot be had here, so no result is ever made by the SDK.
namespace Facebook
{
    public class FacebookOAuthResult
    {
        public bool IsSuccess { get; }

        public string Error { get; }

        public string ErrorDescription { get; }
    }
}
