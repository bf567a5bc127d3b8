/*
 * Prism aggregator event that publishes a bool flag to its subscribers.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class HistogramVisibilityChangedEvent : PubSubEvent<bool>
    { }
}
