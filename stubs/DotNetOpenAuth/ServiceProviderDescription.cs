// Stand-in for DotNetOpenAuth.OAuth's ServiceProviderDescription and ProtocolVersion: the OAuth
// service provider's endpoints.
using DotNetOpenAuth.Messaging;
using DotNetOpenAuth.OAuth.ChannelElements;

namespace DotNetOpenAuth.OAuth
{
    public enum ProtocolVersion
    {
        /// <summary>
        /// DotNetOpenAuth also defines V10, which is missing here.
        /// </summary>
        V10a
    }

    public class ServiceProviderDescription
    {
        public ProtocolVersion ProtocolVersion { get; set; }

        public MessageReceivingEndpoint RequestTokenEndpoint { get; set; }

        public MessageReceivingEndpoint UserAuthorizationEndpoint { get; set; }

        public MessageReceivingEndpoint AccessTokenEndpoint { get; set; }

        public ITamperProtectionChannelBindingElement[] TamperProtectionElements { get; set; }
    }
}
