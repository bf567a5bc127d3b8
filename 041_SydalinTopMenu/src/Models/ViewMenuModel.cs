/*
 * Backs the View menu: its methods execute or query shared content commands (zoom, fit, compare,
 * full screen), panel visibility commands and the clipping toggle, all taken from one command
 * mediator fetched in Init. Paired Show/Hide properties return translated captions, one for each
 * direction of a toggle. Subscribing to module navigation raises EnabledViewsChanged, telling
 * listeners to query the GetCan methods again.
 */
using Prism.Events;
using System.Windows.Media;
using Common.Localizer.Helpers;
using Common.Infrastructure.Mediators;

namespace Sydalin.TopMenu.Models
{
    public class ViewMenuModel
    {
        /// <summary>
        /// Set only by Init; every command method dereferences it, so the constructor must have
        /// called Init first.
        /// </summary>
        private ICommonCommandMediatorContainer _commandMediator;

        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Raised with no arguments after each module navigation event; a null delegate means
        /// nothing is notified.
        /// </summary>
        public System.Action EnabledViewsChanged;

        /// <summary>
        /// Each caption property calls Translate on every read instead of storing the result, so
        /// the text is produced at the moment it is asked for.
        /// </summary>
        internal string ShowLayersPanel { get { return TranslatorExtension.Translate("Show Layers"); } }

        internal string HideLayersPanel {get { return TranslatorExtension.Translate("Hide Layers");} }

        internal string ShowHistogramPanel { get { return TranslatorExtension.Translate("Show Histogram"); } }

        internal string HideHistogramPanel { get { return TranslatorExtension.Translate("Hide Histogram"); } }

        internal string ShowImageInfoPanel { get { return TranslatorExtension.Translate("Show Image Info"); } }

        internal string HideImageInfoPanel { get { return TranslatorExtension.Translate("Hide Image Info"); } }

        internal string ShowPresetsPanel { get { return TranslatorExtension.Translate("Show Sydalin Looks Panel"); } }

        internal string HidePresetsPanel { get { return TranslatorExtension.Translate("Hide Sydalin Looks Panel"); } }

        internal string ShowToolbar { get { return TranslatorExtension.Translate("Show Toolbar"); } }

        internal string HideToolbar { get { return TranslatorExtension.Translate("Hide Toolbar"); } }

        internal string ShowAllToolbars { get  { return TranslatorExtension.Translate("Show All Toolbars"); } }

        internal string HideAllToolbars { get  { return TranslatorExtension.Translate("Hide All Toolbars"); } }

        public ViewMenuModel()
        {
            // Assigned before Init because Init subscribes through this aggregator.
            _eventAggregator = Common.Infrastructure.Logics.EventContainer.EventInstance.EventAggregator;
            Init();
        }

        private void Init()
        {
            _commandMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // ThreadOption.UIThread makes Prism deliver the handler on the UI thread, so
            // EnabledViewsChanged listeners can touch UI elements.
            _eventAggregator.GetEvent<Common.Infrastructure.Events.Navigation.NavigationToModuleEvent>().Subscribe(OnNavigationModuleChanged, ThreadOption.UIThread);
        }

        /// <summary>
        /// The navigation target is ignored; any navigation is treated as a possible change in
        /// which view commands are available.
        /// </summary>
        private void OnNavigationModuleChanged(Common.Infrastructure.Enums.NavigationToViewEnum obj)
        {
            EnabledViewsChanged?.Invoke();
        }

        /// <summary>
        /// Execute methods here fire their command without checking CanExecute; callers use the
        /// matching GetCan method to decide whether to offer the action.
        /// </summary>
        public void FitToScreen()
        {
            _commandMediator.ContentCommands.FitToScreen.Execute();
        }

        public void Zoom100()
        {         
            _commandMediator.ContentCommands.Zoom100.Execute();
        }

        public void ZoomIn()
        {
            _commandMediator.ContentCommands.ZoomIn.Execute();
        }

        public void ZoomOut()
        {
            _commandMediator.ContentCommands.ZoomOut.Execute();
        }

        public bool GetCanFitToScreen()
        {
            return _commandMediator.ContentCommands.FitToScreen.CanExecute();
        }

        public bool GetCanZoom100()
        {
            return _commandMediator.ContentCommands.Zoom100.CanExecute();
        }

        public bool GetCanZoomIn()
        {
            return _commandMediator.ContentCommands.ZoomIn.CanExecute();
        }

        public bool GetCanZoomOut()
        {
            return _commandMediator.ContentCommands.ZoomOut.CanExecute();
        }

        public void Compare()
        {
            _commandMediator.ContentCommands.Compare.Execute();
        }

        public bool GetCanCompare()
        {
            return _commandMediator.ContentCommands.Compare.CanExecute();
        }

        /// <summary>
        /// Each ShowHide method runs one command with no direction argument, so which way the
        /// visibility switches is decided by the command, not by this call.
        /// </summary>
        public void ShowHideAllToolbars()
        {
            _commandMediator.PanelsVisibilityCommands.PanelsVisibilityChange.Execute();
        }

        public bool GetCanShowHideAllToolbars()
        {
            return _commandMediator.PanelsVisibilityCommands.PanelsVisibilityChange.CanExecute();
        }

        public void FullScreenView()
        {
            _commandMediator.ContentCommands.FullScreen.Execute();
        }

        public bool GetCanFullScreenView()
        {
            return _commandMediator.ContentCommands.FullScreen.CanExecute();
        }

        public void ShowHidePresetsPanel()
        {
            _commandMediator.PanelsVisibilityCommands.PresetsPanelVisibilityChange.Execute();
        }

        public bool GetCanShowHidePresetsPanel()
        {
            return _commandMediator.PanelsVisibilityCommands.PresetsPanelVisibilityChange.CanExecute();
        }

        public void ShowHideRightPanel()
        {
            _commandMediator.PanelsVisibilityCommands.RightPanelVisibilityChange.Execute();
        }

        public bool GetCanShowHideRightPanel()
        {
            return _commandMediator.PanelsVisibilityCommands.RightPanelVisibilityChange.CanExecute();
        }

        public void ShowHideLayersPanel()
        {
            _commandMediator.PanelsVisibilityCommands.LayersPanelVisibilityChange.Execute();
        }

        public bool GetCanShowHideLayersPanel()
        {
            return _commandMediator.PanelsVisibilityCommands.LayersPanelVisibilityChange.CanExecute();
        }

        public void ShowHideHistogram()
        {
            _commandMediator.PanelsVisibilityCommands.HistoharmPanelVisibilityChange.Execute();
        }

        public bool GetCanShowHideHistogram()
        {
            return _commandMediator.PanelsVisibilityCommands.HistoharmPanelVisibilityChange.CanExecute();
        }

        /// <summary>
        /// The brush is the only argument this model forwards to any command; every other command
        /// is executed without a parameter.
        /// </summary>
        public void ChangeBackground(SolidColorBrush color)
        {
            _commandMediator.PanelsVisibilityCommands.ChangeBackground.Execute(color);
        }

        public bool GetCanChangeBackground(SolidColorBrush color)
        {
            return _commandMediator.PanelsVisibilityCommands.ChangeBackground.CanExecute();
        }

        public void ShowHideImageInfo()
        {
            _commandMediator.PanelsVisibilityCommands.ImageInfoVisibilityChange.Execute();
        }

        public bool GetCanShowHideImageInfo()
        {
            return _commandMediator.PanelsVisibilityCommands.ImageInfoVisibilityChange.CanExecute();
        }

        /// <summary>
        /// Clipping is queried and toggled through the tools command group, not the
        /// panel-visibility group used by the other show/hide methods.
        /// </summary>
        public bool GetCanShowClipping()
        {
            return _commandMediator.ToolsCommands.ShowHideClipping.CanExecute();
        }

        public void ShowClipping()
        {
            _commandMediator.ToolsCommands.ShowHideClipping.Execute();
        }
    }
}
