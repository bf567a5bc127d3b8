namespace Common.Infrastructure.Events
{
    using global::Common.Infrastructure.Interfaces;
    using Prism.Events;

    /// <summary>
    /// Class PopupEvents.
    /// </summary>
    public static class PopupEvents
    {
        /// <summary>
        /// Class PopupActionSelectedEvent.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent&lt;bool&gt;" />
        public class PopupActionSelectedEvent : PubSubEvent<bool>
        {
        }

        /// <summary>
        /// Class PopupEnableChangedEvent.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent&lt;IEffectPopupControl&gt;" />
        public class PopupEnableChangedEvent : PubSubEvent<IEffectPopupControl>
        {
        }
        
        /// <summary>
        /// Class PopupShareExecuteEvent.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent&lt;bool&gt;" />
        public class PopupShareExecuteEvent : PubSubEvent<bool>
        {
        }
    }
}
