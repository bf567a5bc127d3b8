/*
 * Prism aggregator event that publishes a SolidColorBrush to its subscribers.
 */
using System.Windows.Media;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class BackgroundColorChangedEvent : PubSubEvent<SolidColorBrush>
    {
    }
}
