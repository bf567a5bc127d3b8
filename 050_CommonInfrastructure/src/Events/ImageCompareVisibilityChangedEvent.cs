/*
 * Prism aggregator event that sends a bool flag to its subscribers.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class ImageCompareVisibilityChangedEvent : PubSubEvent<bool>
    { }
}
