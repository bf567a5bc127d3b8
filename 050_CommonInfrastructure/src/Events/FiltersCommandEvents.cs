/*
 * Prism event types with no payload, so a subscriber receives only the signal.
 */
namespace Common.Infrastructure.Events
{
    using Prism.Events;

    /// <summary>
    /// Each nested class is its own event key for the event aggregator.
    /// </summary>
    public static class FiltersCommandEvents
    {
        public class CreateNewPreset : PubSubEvent
        {
        }

        public class CollapseAll : PubSubEvent
        {
        }

        public class ResetAll : PubSubEvent
        {
        }

        public class ExpandAll : PubSubEvent
        {
        }

        public class DeleteAll : PubSubEvent
        {
        }
    }
}
