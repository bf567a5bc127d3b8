/*
 * Prism aggregator event with no payload, published to its subscribers.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class CloseAppEvent : PubSubEvent
    { }
}
