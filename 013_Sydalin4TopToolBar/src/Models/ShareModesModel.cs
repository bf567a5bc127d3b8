/*
 * Exposes the toolbar's share actions (export, email and SmugMug) and whether each one can run.
 * Export and SmugMug both run and query commands on the common command mediator. Email is checked
 * against the mediator but triggered by publishing ShareByEmail on the shared event aggregator.
 * Navigation events arrive on the UI thread and are passed unchanged to
 * CurrentShareModeIsChangedAction.
 */
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using static Common.Infrastructure.Events.ShareEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Prism.Events;

namespace Sydalin4.TopToolBar.Models
{
    public class ShareModesModel
    {
        protected readonly IEventAggregator _eventAggregator;

        public ShareModesModel()
        {
            this._eventAggregator = EventContainer.EventInstance.EventAggregator;
            this.Init();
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
        public void ShareMail()
        {
            // Email goes out through the aggregator with a payload of true, rather than through
            // the mediator's Email command that GetShareMailImageCanExecute checks.
            this._eventAggregator.GetEvent<ShareByEmail>().Publish(true);
        }

        public bool GetShareSmugMugCanExecute()
        {
            return CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.SmugMug.CanExecute();
        }
        public void ShareSmugMug()
        {
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.SmugMug.Execute();
        }

        void Init()
        {
            this._eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, false);
        }

        void OnNavigationToModule(NavigationToViewEnum view)
        {
            this.CurrentShareModeIsChangedAction?.Invoke(view);
        }

        /// <summary>
        /// This is a plain field, not an event, so assigning it replaces any earlier handler. While
        /// it is null, navigation changes are dropped.
        /// </summary>
        public Action<NavigationToViewEnum> CurrentShareModeIsChangedAction;
       
    }
}
