namespace Common.Infrastructure.Events
{
    using Prism.Events;

    /// <summary>
    /// Class TopToolbarEnabledEvents.
    /// </summary>
    public static class TopToolbarEnabledEvents
    {
        /// <summary>
        /// Class ZoomEnabled.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent&lt;bool&gt;" />
        public class ZoomEnabled : PubSubEvent<bool>
        {
        }

        /// <summary>
        /// Class CompareEnabled.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent&lt;bool&gt;" />
        public class CompareEnabled : PubSubEvent<bool>
        {
        }

        /// <summary>
        /// Class QuickCompareEnabled.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent&lt;bool&gt;" />
        public class QuickCompareEnabled : PubSubEvent<bool>
        {
        }


        /// <summary>
        /// Class OpenEnabledInitialized.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent" />
        public class OpenEnabledInitialized : PubSubEvent
        {
        }
    }
}
