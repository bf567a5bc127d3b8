namespace Common.Infrastructure.Events
{
    using Prism.Events;
    using global::Common.Infrastructure.DataModels;

    /// <summary>
    /// Class UIEvents.
    /// </summary>
    public static class UIEvents
    {
        /// <summary>
        /// Class BlockUI.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent" />
        public class BlockUI : PubSubEvent
        {
        }

        /// <summary>
        /// Class UnblockUI.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent" />
        public class UnblockUI : PubSubEvent
        {
        }

        /// <summary>
        /// Class ShowProgress.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent&lt;ProgressInfo&gt;" />
        public class ShowProgress : PubSubEvent<ProgressInfo>
        {
        }

        /// <summary>
        /// Class HideProgress.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent" />
        public class HideProgress : PubSubEvent
        {
        }

        /// <summary>
        /// Class CancelProgress.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent" />
        public class CancelProgress : PubSubEvent
        {
        }

        /// <summary>
        /// Class HideOnboarding.
        /// </summary>
        /// <seealso cref="Prism.Events.PubSubEvent" />
        public class HideOnboarding : PubSubEvent
        {
        }
        
        /// <summary>
        /// Class ShowGridLines.
        /// </summary>
        public class ShowGridLines : PubSubEvent<bool>
        {
        }
        
        /// <summary>
        /// This has no payload. It is meant to be paired with FinishImportFolder around a folder
        /// import.
        /// </summary>
        public class StartImportFolder : PubSubEvent
        {
        }
        
        public class FinishImportFolder : PubSubEvent
        {
        }
    }
}
