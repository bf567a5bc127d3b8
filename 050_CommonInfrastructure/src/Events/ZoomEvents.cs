namespace Common.Infrastructure.Events
{
    using Prism.Events;

    /// <summary>
    /// Class ZoomEvents.
    /// </summary>
    public static class ZoomEvents
    {
        /// <summary>
        /// Class IsCanIncreaseScaleChangedEvent.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent&lt;bool&gt;" />
        public class IsCanIncreaseScaleChangedEvent : PubSubEvent<bool>
        {
        }

        /// <summary>
        /// Class IsCanReduceScaleChangedEvent.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent&lt;bool&gt;" />
        public class IsCanReduceScaleChangedEvent : PubSubEvent<bool>
        {
        }
    }
}
