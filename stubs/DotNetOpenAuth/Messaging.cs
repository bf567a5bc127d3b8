// Stand-in for DotNetOpenAuth.Messaging (MessageReceivingEndpoint, HttpDeliveryMethods,
// IDirectedProtocolMessage, ProtocolException): where and how OAuth messages go, and their failure.
using System;

namespace DotNetOpenAuth.Messaging
{
    [Flags]
    public enum HttpDeliveryMethods
    {
        AuthorizationHeaderRequest = 1,
        GetRequest = 2
    }

    public interface IDirectedProtocolMessage
    {
    }

    public class ProtocolException : Exception
    {
        public ProtocolException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    public class MessageReceivingEndpoint
    {
        public MessageReceivingEndpoint(string locationUri, HttpDeliveryMethods method)
        {
            Location = new Uri(locationUri);
        }

        public Uri Location { get; }
    }
}
