namespace Common.Infrastructure.Events
{
    using Prism.Events;

    /// <summary>
    /// Class WebEvents.
    /// </summary>
    public static class WebEvents
    {
        /// <summary>
        /// Class UriRequested.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent&lt;System.String&gt;" />
        public class UriRequested : PubSubEvent<string>
        {
        }

        /// <summary>
        /// Class WebResponseReceived.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent&lt;System.String&gt;" />
        public class WebResponseReceived : PubSubEvent<string>
        {
        }
    }
}
