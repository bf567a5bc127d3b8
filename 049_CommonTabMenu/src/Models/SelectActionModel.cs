using Common.Infrastructure.Logics;
using Prism.Events;
using static Common.Infrastructure.Events.ExportEvents;
using static Common.Infrastructure.Events.PopupEvents;
using static Common.Infrastructure.Events.ShareEvents;

namespace Common.TabMenu.Models
{
    /// <summary>
    /// The share popup's choices: each sends its request to whoever opens the share or export
    /// dialog.
    /// </summary>
    public class SelectActionModel
    {
        private readonly IEventAggregator _eventAggregator = EventContainer.EventInstance.EventAggregator;

        public void ShareFacebook()
        {
            _eventAggregator.GetEvent<ShareToFacebook>().Publish(true);
        }

        public void ShareTwitter()
        {
            _eventAggregator.GetEvent<ShareToTwitter>().Publish(true);
        }

        public void ShareSmugMug()
        {
            _eventAggregator.GetEvent<ShareToSmugMug>().Publish(true);
        }

        public void ShareEmail()
        {
            _eventAggregator.GetEvent<ShareByEmail>().Publish(true);
        }

        public void Export()
        {
            _eventAggregator.GetEvent<OpenExportDialog>().Publish();
        }

        /// <summary>
        /// A choice was made, so the popup closes.
        /// </summary>
        public void ClosePopup()
        {
            _eventAggregator.GetEvent<PopupActionSelectedEvent>().Publish(true);
        }
    }
}
