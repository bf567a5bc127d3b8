namespace Common.Infrastructure.Events
{
    using Prism.Events;

    /// <summary>
    /// The License Events
    /// </summary>
    public static class LicenseEvents
    {
        /// <summary>
        /// Class ShowPurchase.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent" />
        public class ShowPurchase : PubSubEvent
        {
        }

        /// <summary>
        /// Class TrialChanged.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent" />
        public class TrialChanged : PubSubEvent
        {
        }
    }
}
