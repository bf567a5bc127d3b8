// Stand-in for DotNetOpenAuth.OAuth.ChannelElements: the token-manager contract and the signing
// elements a service description names. No message is ever sent here, so none signs anything.
namespace DotNetOpenAuth.OAuth.ChannelElements
{
    public interface IConsumerTokenManager
    {
    }

    public interface ITamperProtectionChannelBindingElement
    {
    }

    public class PlaintextSigningBindingElement : ITamperProtectionChannelBindingElement
    {
    }

    public class HmacSha1SigningBindingElement : ITamperProtectionChannelBindingElement
    {
    }
}
