using System;
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.UserControls.Controls.Models
{
    /// <summary>
    /// Passes on which tool mode the editor is in and whether only a preview of the image is
    /// loaded yet (the tools then wait for the full image).
    /// </summary>
    public class ToolsModesModel
    {
        public Action<NavigationToViewEnum> CurrentToolModeIsChangedAction;

        public Action ImageLoadStateChanged;

        public ToolsModesModel()
        {
            var eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<Common.Core.Events.DocumentEvents.ImageLoadStateChanged>().Subscribe(OnImageLoadStateChanged, ThreadOption.UIThread, true);
        }

        /// <summary>
        /// True from the first preview until the full image is loaded.
        /// </summary>
        public bool IsPreviewLoadState { get; private set; }

        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            CurrentToolModeIsChangedAction?.Invoke(view);
        }

        private void OnImageLoadStateChanged(ImageLoadState state)
        {
            IsPreviewLoadState = state.Value != ImageLoadState.Full && state.Value != ImageLoadState.Error;
            ImageLoadStateChanged?.Invoke();
        }
    }
}
