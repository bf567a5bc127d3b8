/*
 * Turns toolbar export and share clicks into Prism event publications, and forwards navigation
 * changes to a callback. The constructor takes the aggregator from the shared event container and
 * subscribes at once. From construction on, navigation events reach
 * CurrentShareModeIsChangedAction on the UI thread. Each public Tools method publishes its own
 * request event first, then PopupActionSelectedEvent with true.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using static Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.Navigation;
using static Common.Infrastructure.Events.PopupEvents;
using static Common.Infrastructure.Events.ShareEvents;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;

namespace Sydalin.TopToolbar.Models
{
    public class ShareModesModel
    {
        #region Params

        protected readonly IEventAggregator _eventAggregator;

        #endregion

        #region Actions

        /// <summary>
        /// Stays null until a consumer assigns it; navigation events that arrive before then are
        /// skipped by the null-conditional call.
        /// </summary>
        public Action<NavigationToViewEnum> CurrentShareModeIsChangedAction;

        #endregion

        #region Ctor

        public ShareModesModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            Init();
        }

        #endregion

        #region Tools

        public void ExportImage()
        {
            _eventAggregator.GetEvent<OpenExportDialog>().Publish();
            _eventAggregator.GetEvent<PopupActionSelectedEvent>().Publish(true);
        }

        public void ShareMail()
        {
            _eventAggregator.GetEvent<ShareByEmail>().Publish(true);
            _eventAggregator.GetEvent<PopupActionSelectedEvent>().Publish(true);
        }

        public void ShareTwitter()
        {
            _eventAggregator.GetEvent<ShareToTwitter>().Publish(true);
            _eventAggregator.GetEvent<PopupActionSelectedEvent>().Publish(true);
        }

        public void ShareFacebook()
        {
            _eventAggregator.GetEvent<ShareToFacebook>().Publish(true);
            _eventAggregator.GetEvent<PopupActionSelectedEvent>().Publish(true);
        }

        private void Init()
        {
            // ThreadOption.UIThread makes Prism deliver OnNavigationToModule on the UI thread,
            // whatever thread published the event.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
        }

        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            CurrentShareModeIsChangedAction?.Invoke(view);
        }
        #endregion
    }
}
