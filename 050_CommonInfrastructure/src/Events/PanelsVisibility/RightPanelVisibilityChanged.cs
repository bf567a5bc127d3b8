/*
 * Prism aggregator event that sends a bool flag to its subscribers.
 */
using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility
{
    public class RightPanelVisibilityChanged : PubSubEvent<bool>
    { }
}
