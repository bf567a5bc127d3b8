namespace Common.Infrastructure.Events
{
    using global::Common.Infrastructure.Enums;
    using Prism.Events;

    /// <summary>
    /// Class ExportEvents.
    /// </summary>
    public static class ExportEvents
    {
        /// <summary>
        /// Defines the <see cref="OpenExportDialog" />.
        /// </summary>
        public class OpenExportDialog : PubSubEvent
        {
        }

        /// <summary>
        /// Defines the <see cref="CloseExportDialog" />.
        /// </summary>
        public class CloseExportDialog : PubSubEvent
        {
        }

        /// <summary>
        /// Defines the <see cref="ExportFinished" />.
        /// </summary>
        public class ExportFinished : PubSubEvent<ExportResultEnum>
        {
        }
    }
}
