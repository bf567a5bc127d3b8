namespace Common.Infrastructure.Events
{
    using Prism.Events;

    /// <summary>
    /// Class ShareEvents.
    /// </summary>
    public static class ShareEvents
    {
        /// <summary>
        /// Class ShareByEmail.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent&lt;bool&gt;" />
        public class ShareByEmail : PubSubEvent<bool>
        {
        }

         /// <summary>
        /// Class ShareToFacebook.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent&lt;bool&gt;" />
        public class ShareToFacebook : PubSubEvent<bool>
        {
        }

         /// <summary>
        /// Class ShareToTwitter.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent&lt;bool&gt;" />
        public class ShareToTwitter : PubSubEvent<bool>
        {
        }

         /// <summary>
        /// Class ShareToSmugMug.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent&lt;bool&gt;" />
        public class ShareToSmugMug : PubSubEvent<bool>
        {
        }
    }
}
