// Stand-in for DotNetOpenAuth.OAuth.Messages: the token parts of an access-token response.
namespace DotNetOpenAuth.OAuth.Messages
{
    public interface ITokenContainingMessage
    {
        string Token { get; }
    }

    public interface ITokenSecretContainingMessage
    {
        string TokenSecret { get; }
    }
}
