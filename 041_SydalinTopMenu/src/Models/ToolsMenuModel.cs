/*
 * Exposes the image-editing tool commands to a menu: each NavigateOn method executes one tool
 * command from a shared command mediator, and each GetCan method reports whether that tool can be
 * chosen now. Most tools also require the ToolsBesidesCrop permission, while Move and Crop depend
 * only on their own command. The constructor takes the shared event aggregator, then Init fetches
 * the mediator and subscribes to navigation and current-layer events. Each of those events raises
 * EnabledToolsdChanged so listeners can query the GetCan methods again.
 */
using Prism.Events;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;

namespace Sydalin.TopMenu.Models
{
    public class ToolsMenuModel
    {
        protected readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Assigned only in Init; every NavigateOn and GetCan method dereferences it, so they
        /// depend on the constructor having run Init first.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;

        /// <summary>
        /// Public delegate field raised with no arguments after a module navigation or a
        /// current-layer change; nothing happens when it is null.
        /// </summary>
        public System.Action EnabledToolsdChanged;
        /// <summary>
        /// Read afresh from the permission check on every access and never cached, so a permission
        /// change shows up at the next GetCan call.
        /// </summary>
        private bool _toolsBesidesCropEnabled
        {
            get { return ApplicationHelper.Instance.IsEnabled(Common.Infrastructure.Enums.PermissionEnum.ToolsBesidesCrop); }
        }

        public ToolsMenuModel()
        {
            // Must be set before Init, which subscribes through this aggregator.
            _eventAggregator = Common.Infrastructure.Logics.EventContainer.EventInstance.EventAggregator;
            Init();
        }

        public void NavigateOnBrushMode()
        {
            _mediatorContainer.ToolsCommands.Brush.Execute();
        }

        public void NavigateOnGradientMode()
        {
            _mediatorContainer.ToolsCommands.Gradient.Execute();
        }

        public void NavigateOnRadialMode()
        {
            _mediatorContainer.ToolsCommands.Radial.Execute();
        }

        public void NavigateOnCropMode()
        {
            _mediatorContainer.ToolsCommands.Crop.Execute();
        }

        public void NavigateOnCloneMode()
        {
            _mediatorContainer.ToolsCommands.CloneNStamp.Execute();
        }

        public void NavigateOnEraseMode()
        {
            _mediatorContainer.ToolsCommands.Erase.Execute();
        }

        public void NavigateOnTransformMode()
        {
            _mediatorContainer.ToolsCommands.Transform.Execute();
        }

        public bool GetCanNavigateOnMoveMode()
        {
            return _mediatorContainer.ToolsCommands.Move.CanExecute();
        }

        public bool GetCanNavigateOnBrushMode()
        {
            // The && short-circuits: with the permission off this returns false without asking the
            // command, e.g. permission false and CanExecute true gives false.
            return _toolsBesidesCropEnabled && _mediatorContainer.ToolsCommands.Brush.CanExecute();
        }

        public bool GetCanNavigateOnGradientMode()
        {
            return _toolsBesidesCropEnabled && _mediatorContainer.ToolsCommands.Gradient.CanExecute();
        }

        public bool GetCanNavigateOnRadialMode()
        {
            return _toolsBesidesCropEnabled && _mediatorContainer.ToolsCommands.Radial.CanExecute();
        }

        public bool GetCanNavigateOnCropMode()
        {
            return _mediatorContainer.ToolsCommands.Crop.CanExecute();
        }

        public bool GetCanNavigateOnCloneMode()
        {
            return _toolsBesidesCropEnabled && _mediatorContainer.ToolsCommands.CloneNStamp.CanExecute();
        }

        public bool GetCanNavigateOnEraseMode()
        {
            return _toolsBesidesCropEnabled && _mediatorContainer.ToolsCommands.Erase.CanExecute();
        }

        public bool GetCanNavigateOnTransformMode()
        {
            return _toolsBesidesCropEnabled && _mediatorContainer.ToolsCommands.Transform.CanExecute();
        }

        private void Init()
        {
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _eventAggregator.GetEvent<Common.Infrastructure.Events.Navigation.NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<Common.Core.Events.DocumentEvents.CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread);
        }

        private void OnCurrentLayerChanged(ILayer layer)
        {
            EnabledToolsdChanged?.Invoke();
        }

        private void OnNavigationToModuleChanged(Common.Infrastructure.Enums.NavigationToViewEnum module)
        {
            EnabledToolsdChanged?.Invoke();
        }
    }
}
