/*
 * Connects the toolbar's share buttons to shared file commands and passes module changes on.
 * Export and SmugMug are both run and checked through the FilesCommands of the common command
 * mediator. Mail is checked there but sent by publishing ShareByEmail with true. Each
 * NavigationToModuleEvent, delivered on the UI thread, is forwarded unchanged to
 * CurrentShareModeIsChangedAction.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using static Common.Infrastructure.Events.ShareEvents;
using Common.Infrastructure.Logics;
using static Common.Infrastructure.Logics.EventContainer;
using Common.Infrastructure.Mediators;
using Prism.Events;
using System;

namespace Sydalin.DAM.TopToolBar.Models
{
    public class ShareModesModel
    {
        #region private member
        protected readonly IEventAggregator _eventAggregator;
        #endregion

        /// <summary>
        /// Receives the view each module navigation lands on; when unset, navigation notices are
        /// dropped.
        /// </summary>
        public Action<NavigationToViewEnum> CurrentShareModeIsChangedAction;

        #region private methods
        private void Init()
        {
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
        }

        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            CurrentShareModeIsChangedAction?.Invoke(view);
        }

        #endregion

        #region public methods

        public ShareModesModel()
        {
            // The aggregator must be assigned before Init subscribes with it.
            _eventAggregator = EventInstance.EventAggregator;
            Init();
        }

        public void ExportImage()
        {
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Export.Execute();
        }

        public bool GetExportImageCanExecute()
        {
            return CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Export.CanExecute();
        }

        public bool GetShareMailImageCanExecute()
        {
            return CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Email.CanExecute();
        }
        /// <summary>
        /// Mail is sent as an event rather than through the Email command that
        /// GetShareMailImageCanExecute checks.
        /// </summary>
        public void ShareMail()
        {
            _eventAggregator.GetEvent<ShareByEmail>().Publish(true);
        }
        public bool GetShareSmugMugCanExecute()
        {
            return CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.SmugMug.CanExecute();
        }
        public void ShareSmugMug()
        {
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.SmugMug.Execute();
        }
        #endregion
    }
}
