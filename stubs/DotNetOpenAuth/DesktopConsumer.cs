// Stand-in for DotNetOpenAuth.OAuth's DesktopConsumer: the OAuth 1.0a sign-in of a desktop
// program. The service provider cannot be reached from here, so every token request fails and
// sign-in never succeeds.
using System;
using System.Collections.Generic;
using System.Net;
using DotNetOpenAuth.Messaging;
using DotNetOpenAuth.OAuth.ChannelElements;

namespace DotNetOpenAuth.OAuth
{
    public class DesktopConsumer
    {
        private readonly ServiceProviderDescription _serviceDescription;

        public DesktopConsumer(ServiceProviderDescription serviceDescription, IConsumerTokenManager tokenManager)
        {
            _serviceDescription = serviceDescription;
        }

        public Uri RequestUserAuthorization(IDictionary<string, string> requestParameters,
            IDictionary<string, string> redirectParameters, out string requestToken)
        {
            throw Unreachable(_serviceDescription.RequestTokenEndpoint);
        }

        public IDirectedProtocolMessage ProcessUserAuthorization(string requestToken, string verifier)
        {
            throw Unreachable(_serviceDescription.AccessTokenEndpoint);
        }

        private static ProtocolException Unreachable(MessageReceivingEndpoint endpoint)
        {
            var message = "The OAuth service provider cannot be reached: " + endpoint?.Location;
            return new ProtocolException(message, new WebException(message, WebExceptionStatus.ConnectFailure));
        }
    }
}
