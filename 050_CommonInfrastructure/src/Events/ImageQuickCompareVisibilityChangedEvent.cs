/*
 * Prism aggregator event whose payload is a bool, sent to its subscribers.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class ImageQuickCompareVisibilityChangedEvent : PubSubEvent<bool>
    { }
}
