/*
 * Tracks which top-toolbar buttons and panels are enabled or visible, and pushes each change to
 * listeners through plain .NET events. Prism aggregator events and the current navigation module
 * feed private flags, chiefly through RaiseAllEnabledByModuleChanged, which rebuilds most flags
 * for each module. The Get...CanExecute methods read those flags back, and three of them are
 * installed as can-execute callbacks on shared content commands. Onboarding mode freezes the flags
 * in a disabled state. The constructor computes the state before any listener can attach, so
 * Initialize must be called later to push the full state through the UI dispatcher.
 */
using System;
using System.Linq;
using static Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.EventArgs;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models.Nodes;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using static Common.Infrastructure.Events.ZoomEvents;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.Licensing.Models;
using Common.Plugin;
using Common.Web.Interfaces;
using Unity;
using Unity.Resolution;
using Prism.Events;

namespace Sydalin4.TopToolBar.Models
{
    public class TopToolbarEnabledModel
    {
        #region Events

        /// <summary>
        /// Parameterless events carry no value, so a listener has to read the state back, for
        /// example through the matching Get...CanExecute method. Each is raised through a
        /// null-conditional invoke, so raising with no subscribers does nothing.
        /// </summary>
        public event Action SharePopupCanExecuteAction;
        public event Action ZoomCanExecuteAction;
        public event Action ZoomInCanExecuteAction;
        public event Action ZoomOutCanExecuteAction;
        public event Action ImageCompareCanExecuteAction;
        public event Action ImageQuickCompareCanExecuteAction;
        public event Action HistoryCanExecuteAction;
        public event Action PresetsEnabledChanged;
        /// <summary>
        /// The bool-carrying events pass the new enabled or visible value directly, already
        /// combined with trash, plugin or permission checks where the raiser applies them.
        /// </summary>
        public event Action<bool> CatalogNavigationEnabledChanged;
        public event Action<bool> QuickPreviewVisibilityChangedAction;
        public event Action<bool> ImageCompareVisibilityChangedAction;
        public event Action<bool> LeftPanelVisibilityChangedAction;
        public event Action<bool> RightPanelVisibilityChangedAction;
        public event Action<bool> ImageAttributesPanelVisibilityChangedAction;
        public event Action<bool> PanelsViewButtonVisibilityChangedAction;
        public event Action<bool> CropButtonVisibilityChangedAction;
        public event Action<bool> PresetsVisibilityChangedAction;
        public event Action<bool> PresetsPanelVisibilityChangedAction;
        public event Action<bool> ToolsVisibilityChanged;
        public event Action<bool> RightPanelModeButtonsEnabledChanged;
        public event Action<bool> LibraryButtonEnabledChanged;
        public event Action<bool> DevelopButtonEnabledChanged;
        public event Action<NavigationToViewRightPanelEnum> RightPanelViewChanged;
        public event Action<NavigationToViewEnum> ViewModuleChanged;
        public event Action<bool> ShareVisibilityChanged;
        public event Action CropIsCheckedChanged;

        #endregion

        #region Private fields

        private readonly INodeNavigator _nodeNavigator;
        /// <summary>
        /// Protected, while every other field is private.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Assigned in Init rather than readonly, because it is fetched from the
        /// CommandMediatorContainer singleton after the constructor has set the other dependencies.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;
        private readonly IAnalyticsHelper _analyticsHelper;
        /// <summary>
        /// Zoom-in and zoom-out are gated twice: by _isEnabledZoom through GetIsZoomCanExecute, and
        /// by their own flags, which scale events can lower independently.
        /// </summary>
        private bool _isEnableZoomIn;
        private bool _isEnableZoomOut;
        private bool _isEnabledZoom;
        /// <summary>
        /// Master gate for history, share popup and zoom. RaiseAllEnabledByModuleChanged does not
        /// reset it, so modules that do not assign it keep the value left by the previous module.
        /// </summary>
        private bool _isAllButtonEnabled;
        private bool _isEnabledQuickCompare;
        private bool _isEnabledCompare;
        private bool _isEnabledCrop;
        private bool _isFullScreenEnabled;
        private bool _isCatalogNavigationEnabled;
        private bool _isPanelsViewButtonVisible;
        private bool _isPresetsPanelButtonVisible;
        private bool _isLeftPanelVisible;
        private bool _isRightPanelVisible;
        private bool _isImageAttributesPanelVisible;
        /// <summary>
        /// Effective right-panel module-change flag, which OnGalleryImagesAdded can lower when the
        /// gallery is empty; the field below keeps the module's own allowance so that it can be
        /// raised again later.
        /// </summary>
        private bool _isRightPanelModuleChangeEnabled;
        private bool _isRightPanelModuleChangeAllowedByModule;
        private bool _isLibraryPanelChangeEnabled;
        private bool _isEnabledShare;
        private bool _isCropButtonVisible;
        /// <summary>
        /// While true, RaiseAllEnabledByModuleChanged is skipped entirely, so navigation cannot
        /// re-enable buttons that onboarding has turned off.
        /// </summary>
        private bool _isOnboardingMode;
        private IPluginHelper _pluginHelper;

        #endregion

        #region Constructor

        /// <summary>
        /// The aggregator and analytics helper are taken from global singletons before Init runs,
        /// because Init subscribes through _eventAggregator at once. During construction no
        /// listener can be attached to this instance's events yet, so the initial state is only
        /// delivered by Initialize.
        /// </summary>
        public TopToolbarEnabledModel(INodeNavigator nodeNavigator, IPluginHelper pluginHelper)
        {
            _pluginHelper = pluginHelper;
            _nodeNavigator = nodeNavigator;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _analyticsHelper = IOContainer.Instance.Resolve<IAnalyticsHelper>();
            Init();
        }

        #endregion

        #region Public events

        /// <summary>
        /// Runs the shared presets-panel toggle command, then reports the change to analytics along
        /// with the trial state. A null isChecked is reported as false, and the analytics task is
        /// not awaited.
        /// </summary>
        public void PresetsPanelVisibilityChange(bool? isChecked)
        {
            _mediatorContainer.PanelsVisibilityCommands.PresetsPanelVisibilityChange.Execute();
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.PresetsPanelStateChanged, LicenseChecker.Instance.IsTrial, isChecked.GetValueOrDefault()).DontAwait();
        }

        /// <summary>
        /// Library, Develop and Info differ only in the right-panel module they select; each goes
        /// through ChangeRightPanelVisibility.
        /// </summary>
        public void LibraryIsCheckedChanged(bool isChecked)
        {
            ChangeRightPanelVisibility(isChecked, NavigationToViewRightPanelEnum.Library);
        }

        public void DevelopIsCheckedChanged(bool isChecked)
        {
            ChangeRightPanelVisibility(isChecked, NavigationToViewRightPanelEnum.Develop);
        }

        public void InfoIsCheckedChanged(bool isChecked)
        {
            ChangeRightPanelVisibility(isChecked, NavigationToViewRightPanelEnum.Info);
        }

        /// <summary>
        /// The Right, Stripe and ImageAttributes handlers each run their mediator visibility
        /// command with no argument. The resulting visibility comes back through the subscribed
        /// panel events, not from these calls.
        /// </summary>
        public void RightPanelIsVisibleChanged()
        {
            _mediatorContainer.PanelsVisibilityCommands.RightPanelVisibilityChange.Execute();
        }

        public void StripePanelIsVisibleChanged()
        {
            _mediatorContainer.PanelsVisibilityCommands.LeftPanelVisibilityChange.Execute();
        }

        public void ImageAttributesPanelIsVisibleChanged()
        {
            _mediatorContainer.PanelsVisibilityCommands.ImageAttributesPanelVisibilityChange.Execute();
        }

        /// <summary>
        /// Publishes the target right-panel module first, so the panel switches content before it
        /// is shown or hidden. It then runs the visibility command only when the cached
        /// _isRightPanelVisible differs from the request, and always publishes that the filters
        /// panel is hidden.
        /// </summary>
        private void ChangeRightPanelVisibility(bool isVisible, NavigationToViewRightPanelEnum navigationMode)
        {
            _eventAggregator.GetEvent<NavigationToModuleRightPanelEvent>().Publish(navigationMode);

            // The command carries no target state, so it is run only on a mismatch. For example,
            // asking for Develop while the panel is already visible only switches the module.
            if (_isRightPanelVisible != isVisible)
            {
                _mediatorContainer.PanelsVisibilityCommands.RightPanelVisibilityChange.Execute();
            }

            _eventAggregator.GetEvent<FiltersPanelVisibilityChanged>().Publish(false);
        }

        #endregion

        #region Command can execute

        /// <summary>
        /// The Share, Crop, Compare, QuickCompare and FullScreen getters return their flags
        /// unchanged. Compare, QuickCompare and FullScreen are also wired as command callbacks in
        /// Init.
        /// </summary>
        public bool GetIsShareCanExecute()
        {
            return _isEnabledShare;
        }

        public bool GetIsCropCanExecute()
        {
            return _isEnabledCrop;
        }

        public bool GetIsImageCompareCanExecute()
        {
            return _isEnabledCompare;
        }

        public bool GetIsImageQuickCompareCanExecute()
        {
            return _isEnabledQuickCompare;
        }

        public bool GetIsFullScreenModeCanExecute()
        {
            return _isFullScreenEnabled;
        }

        /// <summary>
        /// Reads the current module live from NavigationManager instead of a cached flag. The ten
        /// listed modules always return false; any other module returns what ApplicationHelper
        /// reports for PermissionEnum.HidePresetsList.
        /// </summary>
        public bool GetPresetsCommandCanExecute()
        {
            var currentView = NavigationManager.Instance.GetCurrentModule();
            switch (currentView)
            {
                case NavigationToViewEnum.Gallery:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.Adjust:
                case NavigationToViewEnum.Export:
                case NavigationToViewEnum.Mask:
                case NavigationToViewEnum.DAMImport:
                case NavigationToViewEnum.Preferences:
                case NavigationToViewEnum.Print:
                case NavigationToViewEnum.CatalogExport:
                case NavigationToViewEnum.AddMaskFromFilter:
                    return false;
                default:
                    return ApplicationHelper.Instance.IsEnabled(PermissionEnum.HidePresetsList);
            }
        }

        /// <summary>
        /// Uses the same module list as GetPresetsCommandCanExecute, but falls back to the
        /// ShowRightPanel permission.
        /// </summary>
        public bool GetAdjustersCommandCanExecute()
        {
            var currentView = NavigationManager.Instance.GetCurrentModule();

            switch (currentView)
            {
                case NavigationToViewEnum.Gallery:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.Adjust:
                case NavigationToViewEnum.Export:
                case NavigationToViewEnum.Mask:
                case NavigationToViewEnum.DAMImport:
                case NavigationToViewEnum.Preferences:
                case NavigationToViewEnum.Print:
                case NavigationToViewEnum.CatalogExport:
                case NavigationToViewEnum.AddMaskFromFilter:
                    return false;
                default:
                    return ApplicationHelper.Instance.IsEnabled(PermissionEnum.ShowRightPanel);
            }
        }

        public bool GetIsCancelCommandCanExecute()
        {
            return true;
        }

        public bool GetIsApplyCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Depends only on the master gate _isAllButtonEnabled.
        /// </summary>
        public bool GetIsHistoryCanExecute()
        {
            if (_isAllButtonEnabled == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stricter than GetIsShareCanExecute, since it needs both the master gate and
        /// _isEnabledShare.
        /// </summary>
        public bool GetIsSharePopupCanExecute()
        {
            if (_isAllButtonEnabled == false)
            {
                return false;
            }

            if (_isEnabledShare == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false whenever the master gate is off, whatever the ZoomEnabled event last
        /// reported.
        /// </summary>
        public bool GetIsZoomCanExecute()
        {
            if (_isAllButtonEnabled == false)
            {
                return false;
            }

            return _isEnabledZoom;
        }

        /// <summary>
        /// All three flags must be true. For example, ZoomEnabled(true) sets zoom, zoom-in and
        /// zoom-out; a later IsCanIncreaseScaleChanged(false) then turns off only zoom-in, while
        /// zoom-out still returns true.
        /// </summary>
        public bool GetIsZoomInCanExecute()
        {
            return GetIsZoomCanExecute() &&
                   _isEnableZoomIn;
        }

        public bool GetIsZoomOutCanExecute()
        {
            return GetIsZoomCanExecute() &&
                   _isEnableZoomOut;
        }

        /// <summary>
        /// Returns false when no node navigator was supplied.
        /// </summary>
        public bool GetIsCurrentNodeTrash()
        {
            return _nodeNavigator?.IsCurrentNodeTrash ?? false;
        }

        #endregion

        /// <summary>
        /// The mediator must be resolved before the FunctionCanExecute assignments below. Handlers
        /// run on the UI thread. Two subscriptions pass true for keepSubscriberReferenceAlive, so
        /// Prism holds them strongly, while the rest use Prism's default weak references.
        /// </summary>
        private void Init()
        {
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _eventAggregator.GetEvent<IsCanReduceScaleChangedEvent>().Subscribe(OnIsCanReduceScaleChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<IsCanIncreaseScaleChangedEvent>().Subscribe(OnIsCanIncreaseScaleChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(OnPresetsPanelVisibilityChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<LeftPanelVisibilityChanged>().Subscribe(OnLeftPanelVisibilityChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<RightPanelVisibilityChanged>().Subscribe(OnRightPanelVisibleChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ImageAttributesPanelVisibilityChanged>().Subscribe(OnImageAttributesPanelVisibleChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavigationToModuleRightPanelEvent>().Subscribe(OnRightPanelModuleChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ZoomEnabled>().Subscribe(OnZoomEnabledChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CompareEnabled>().Subscribe(OnCompareEnabledChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Subscribe(OnQuickCompareEnabledChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
            _eventAggregator.GetEvent<GalleryImagesAdded>().Subscribe(OnGalleryImagesAdded, ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<SelectedNodeModelChanged>().Subscribe(OnSelectedNodeModelChanged, ThreadOption.UIThread, true);

            // Installs this model's getters as the can-execute checks of the shared Compare,
            // QuickCompare and FullScreen commands, so those commands read these flags directly.
            _mediatorContainer.ContentCommands.Compare.FunctionCanExecute = GetIsImageCompareCanExecute;
            _mediatorContainer.ContentCommands.QuickCompare.FunctionCanExecute = GetIsImageQuickCompareCanExecute;
            _mediatorContainer.ContentCommands.FullScreen.FunctionCanExecute = GetIsFullScreenModeCanExecute;

            // Computes the flags for whatever module is already active, because no
            // NavigationToModuleEvent has arrived yet. _isOnboardingMode is still false here, so
            // the computation always runs.
            OnNavigationToModule(NavigationManager.Instance.GetCurrentModule());
        }

        /// <summary>
        /// Queues a full state push on the given dispatcher. With a null dispatcher nothing is
        /// raised, and listeners keep whatever defaults they had.
        /// </summary>
        public void Initialize(Common.Infrastructure.ApplicationEnvironment.IDispatcher containerUiDispatcher)
        {
            containerUiDispatcher?.InvokeAsync(RaiseAllButtonsCanExecute);
        }

        private void RaiseImageZoomCanExecute()
        {
            ZoomCanExecuteAction?.Invoke();
        }

        private void RaiseZoomInCanExecute()
        {
            ZoomInCanExecuteAction?.Invoke();
        }

        private void RaiseZoomOutCanExecute()
        {
            ZoomOutCanExecuteAction?.Invoke();
        }

        private void RaiseImageCompareCanExecute()
        {
            ImageCompareCanExecuteAction?.Invoke();
        }

        private void RaiseImageQuickCompareCanExecute()
        {
            ImageQuickCompareCanExecuteAction?.Invoke();
        }

        /// <summary>
        /// Turning onboarding on clears the listed flags and raises everything at once. Turning it
        /// off only clears the mode flag: the cleared flags stay off until the next module
        /// navigation recomputes them.
        /// </summary>
        internal void SetEnabledForOnboarding(bool isOnboardingMode)
        {
            _isOnboardingMode = isOnboardingMode;
            if (isOnboardingMode)
            {
                _isCropButtonVisible = false;
                _isEnabledCompare = false;
                _isEnabledCrop = false;
                _isFullScreenEnabled = false;
                _isEnabledQuickCompare = false;
                _isCatalogNavigationEnabled = false;
                _isRightPanelModuleChangeEnabled = false;
                // Clearing the module allowance too means OnGalleryImagesAdded cannot re-enable
                // the right-panel mode buttons during onboarding.
                _isRightPanelModuleChangeAllowedByModule = false;
                _isLibraryPanelChangeEnabled = false;
                _isPanelsViewButtonVisible = false;
                _isPresetsPanelButtonVisible = false;
                _isEnabledShare = false;
                
                RaiseAllButtonsCanExecute();
            }
        }

        /// <summary>
        /// Resets a baseline set of flags and then overrides them per module. Modules with no case,
        /// and the Gallery, Export, Crop, Adjust and Print cases, keep the baseline apart from
        /// share. _isAllButtonEnabled and _isLeftPanelVisible are not part of the baseline, so they
        /// carry over from earlier modules unless a case assigns them.
        /// </summary>
        private void RaiseAllEnabledByModuleChanged(NavigationToViewEnum view)
        {
            if (_isOnboardingMode == false)
            {
                var isCurrentNodeTrash = _nodeNavigator.IsCurrentNodeTrash;
                // The crop button is hidden for the Photoshop plugin and for trash nodes;
                // LayersViewer and OverlayViewer hide it in every case.
                _isCropButtonVisible = !_pluginHelper.IsPhotoshopPlugin() && !isCurrentNodeTrash;

                _isEnabledCompare = true;
                _isEnabledCrop = false;
                _isFullScreenEnabled = false;
                _isEnabledQuickCompare = true;
                _isCatalogNavigationEnabled = true;
                _isRightPanelModuleChangeEnabled = true;
                _isLibraryPanelChangeEnabled = true;
                _isPanelsViewButtonVisible = false;
                _isPresetsPanelButtonVisible = false;
                _isEnabledShare = true;

                switch (view)
                {
                    case NavigationToViewEnum.LayersViewer:
                        // The visibility actions are raised inside the switch, before the flags
                        // are final, unlike everything else, which is pushed by
                        // RaiseAllButtonsCanExecute after the switch.
                        QuickPreviewVisibilityChangedAction?.Invoke(true);
                        _isCropButtonVisible = false;
                        _isPanelsViewButtonVisible = true;
                        _isPresetsPanelButtonVisible = true;
                        _isCatalogNavigationEnabled = true;
                        _isEnabledQuickCompare = false;
                        _isEnabledCompare = false;
                        break;
                    case NavigationToViewEnum.OverlayViewer:
                        ImageCompareVisibilityChangedAction?.Invoke(false);
                        QuickPreviewVisibilityChangedAction?.Invoke(false);
                        _isAllButtonEnabled = true;
                        _isLeftPanelVisible = false;
                        _isCatalogNavigationEnabled = true;
                        _isEnabledShare = true;
                        _isCropButtonVisible = false;
                        break;
                    case NavigationToViewEnum.Gallery:
                        _isEnabledShare = false;
                        break;
                    case NavigationToViewEnum.Export:
                        _isEnabledShare = false;
                        break;
                    case NavigationToViewEnum.Crop:
                    case NavigationToViewEnum.Adjust:
                        _isEnabledShare = false;
                        break;
                    case NavigationToViewEnum.AddMaskFromFilter:
                        _isAllButtonEnabled = false;
                        _isEnabledShare = false;
                        break;
                    case NavigationToViewEnum.Preview:
                        ImageCompareVisibilityChangedAction?.Invoke(true);
                        QuickPreviewVisibilityChangedAction?.Invoke(true);
                        _isPanelsViewButtonVisible = true;
                        // Presets button visibility follows the HidePresetsList permission here
                        // and in Erase, Clone and Transform. RaisePresetsVisibilityChanged later
                        // also hides it on trash nodes.
                        _isPresetsPanelButtonVisible = ApplicationHelper.Instance.IsEnabled(PermissionEnum.HidePresetsList);
                        _isFullScreenEnabled = true;
                        _isAllButtonEnabled = true;
                        // Crop is enabled in several modules only when the current node is not
                        // trash.
                        _isEnabledCrop = isCurrentNodeTrash == false;
                        _isCatalogNavigationEnabled = true;
                        break;
                    case NavigationToViewEnum.Erase:
                        _isLeftPanelVisible = false;
                        _isAllButtonEnabled = true;
                        _isEnabledCrop = isCurrentNodeTrash == false;
                        _isPanelsViewButtonVisible = true;
                        _isPresetsPanelButtonVisible = ApplicationHelper.Instance.IsEnabled(PermissionEnum.HidePresetsList);
                        _isCatalogNavigationEnabled = false;
                        _isRightPanelModuleChangeEnabled = false;
                        _isLibraryPanelChangeEnabled = false;
                        _isEnabledCompare = false;
                        _isEnabledShare = false;
                        break;
                    case NavigationToViewEnum.Clone:
                        _isLeftPanelVisible = false;
                        _isEnabledCompare = false;
                        _isAllButtonEnabled = true;
                        _isEnabledCrop = isCurrentNodeTrash == false;
                        _isPanelsViewButtonVisible = true;
                        _isPresetsPanelButtonVisible = ApplicationHelper.Instance.IsEnabled(PermissionEnum.HidePresetsList);
                        _isCatalogNavigationEnabled = false;
                        _isRightPanelModuleChangeEnabled = false;
                        _isLibraryPanelChangeEnabled = false;
                        _isEnabledShare = false;
                        break;
                    case NavigationToViewEnum.Transform:
                        _isEnabledCompare = false;
                        _isLeftPanelVisible = false;
                        _isAllButtonEnabled = true;
                        _isEnabledCrop = isCurrentNodeTrash == false;
                        _isPanelsViewButtonVisible = true;
                        _isPresetsPanelButtonVisible = ApplicationHelper.Instance.IsEnabled(PermissionEnum.HidePresetsList);
                        _isCatalogNavigationEnabled = false;
                        _isRightPanelModuleChangeEnabled = false;
                        _isLibraryPanelChangeEnabled = false;
                        _isEnabledShare = false;
                        break;
                    case NavigationToViewEnum.Mask:
                        _isEnabledCompare = false;
                        _isLeftPanelVisible = false;
                        _isEnabledCrop = isCurrentNodeTrash == false;
                        _isEnabledQuickCompare = false;
                        _isCatalogNavigationEnabled = false;
                        _isEnabledShare = false;
                        _isRightPanelModuleChangeEnabled = false;
                        _isLibraryPanelChangeEnabled = false;
                        break;
                    case NavigationToViewEnum.DAMImport:
                        _isLeftPanelVisible = false;
                        _isEnabledCrop = isCurrentNodeTrash == false;
                        _isCatalogNavigationEnabled = false;
                        _isEnabledCompare = false;
                        _isRightPanelModuleChangeEnabled = false;
                        _isLibraryPanelChangeEnabled = false;
                        _isEnabledShare = false;
                        break;
                    case NavigationToViewEnum.Preferences:
                        _isEnabledCompare = false;
                        _isLeftPanelVisible = false;
                        _isEnabledCrop = isCurrentNodeTrash == false;
                        _isCatalogNavigationEnabled = false;
                        _isRightPanelModuleChangeEnabled = false;
                        _isLibraryPanelChangeEnabled = false;
                        _isEnabledShare = false;
                        break;
                    case NavigationToViewEnum.Print:
                        _isEnabledShare = false;
                        break;
                    case NavigationToViewEnum.CatalogExport:
                        _isEnabledCompare = false;
                        _isLeftPanelVisible = false;
                        _isAllButtonEnabled = true;
                        _isEnabledShare = false;
                        _isEnabledQuickCompare = false;
                        _isEnabledCrop = isCurrentNodeTrash == false;
                        _isCatalogNavigationEnabled = false;
                        _isRightPanelModuleChangeEnabled = false;
                        _isLibraryPanelChangeEnabled = false;
                        break;
                    case NavigationToViewEnum.Brush:
                        _isEnabledCrop = isCurrentNodeTrash == false;
                        _isEnabledShare = false;
                        break;
                }
                // Keeps the module's allowance after the switch, so OnGalleryImagesAdded can only
                // narrow it and never enable mode buttons in a module that disallows them.
                _isRightPanelModuleChangeAllowedByModule = _isRightPanelModuleChangeEnabled;
                // Notifies crop-state listeners before the full push of button states.
                CropIsCheckedChanged?.Invoke();
                RaiseAllButtonsCanExecute();
            }
        }

        /// <summary>
        /// Sends the cached flag unchanged; the Photoshop and trash checks were already applied
        /// when it was computed.
        /// </summary>
        private void RaiseCropButtonVisibilityChanged()
        {
            var isVisible = _isCropButtonVisible;
            CropButtonVisibilityChangedAction?.Invoke(isVisible);
        }

        /// <summary>
        /// Flags are recomputed and pushed before ViewModuleChanged fires, so module listeners see
        /// up-to-date button states.
        /// </summary>
        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            RaiseAllEnabledByModuleChanged(view);
            ViewModuleChanged?.Invoke(view);
        }

        /// <summary>
        /// Develop enablement depends on whether the node is trash, so a node change re-evaluates
        /// it even when the module stays the same.
        /// </summary>
        private void OnSelectedNodeModelChanged(CatalogNodeModel currentNode)
        {
            RaiseDevelopButtonEnabledChanged();
        }

        /// <summary>
        /// One zoom event overwrites all three zoom flags, discarding any earlier scale-limit
        /// values until new scale events arrive.
        /// </summary>
        private void OnZoomEnabledChangedEvent(bool isEnabled)
        {
            _isEnabledZoom = isEnabled;
            _isEnableZoomIn = isEnabled;
            _isEnableZoomOut = isEnabled;
            RaiseZoomInCanExecute();
            RaiseZoomOutCanExecute();
            RaiseImageZoomCanExecute();
        }

        private void OnQuickCompareEnabledChangedEvent(bool isEnabled)
        {
            _isEnabledQuickCompare = isEnabled;
            RaiseImageQuickCompareCanExecute();
        }

        private void OnCompareEnabledChangedEvent(bool isEnabled)
        {
            _isEnabledCompare = isEnabled;
            RaiseImageCompareCanExecute();
        }

        private void CropModeChanged()
        {
            RaiseImageZoomCanExecute();
            RaiseImageCompareCanExecute();
            RaiseImageQuickCompareCanExecute();
            RaiseZoomInCanExecute();
            RaiseZoomOutCanExecute();
        }

        private void ZoomModeIsEnabledChanged()
        {
            RaiseImageZoomCanExecute();
        }

        private void ImageIsChanged()
        {
            RaiseImageZoomCanExecute();
            RaiseImageCompareCanExecute();
            RaiseImageQuickCompareCanExecute();
            RaiseZoomInCanExecute();
            RaiseZoomOutCanExecute();
        }

        /// <summary>
        /// Reducing the scale corresponds to zooming out, so this updates only the zoom-out flag.
        /// </summary>
        private void OnIsCanReduceScaleChanged(bool isCanReduce)
        {
            _isEnableZoomOut = isCanReduce;
            RaiseZoomOutCanExecute();
        }

        /// <summary>
        /// Increasing the scale corresponds to zooming in, so this updates only the zoom-in flag.
        /// </summary>
        private void OnIsCanIncreaseScaleChanged(bool isCanIncrease)
        {
            _isEnableZoomIn = isCanIncrease;
            RaiseZoomInCanExecute();
        }

        private void OnIsCanIncreaseScaleChanged()
        {
            RaiseZoomOutCanExecute();
        }

        private void OnPresetsPanelVisibilityChanged(bool isVisible)
        {
            PresetsPanelVisibilityChangedAction?.Invoke(isVisible);
        }

        /// <summary>
        /// Stores the visibility before relaying it, because RaiseLeftPanelVisibilityChanged reuses
        /// this method to re-send the cached value.
        /// </summary>
        private void OnLeftPanelVisibilityChanged(bool isVisible)
        {
            _isLeftPanelVisible = isVisible;
            LeftPanelVisibilityChangedAction?.Invoke(isVisible);
        }

        /// <summary>
        /// Keeps _isRightPanelVisible in sync with the real panel, which ChangeRightPanelVisibility
        /// relies on to decide whether to run the toggle.
        /// </summary>
        private void OnRightPanelVisibleChangedEvent(bool isVisible)
        {
            _isRightPanelVisible = isVisible;
            RightPanelVisibilityChangedAction?.Invoke(isVisible);
        }

        private void OnImageAttributesPanelVisibleChangedEvent(bool isVisible)
        {
            _isImageAttributesPanelVisible = isVisible;
            ImageAttributesPanelVisibilityChangedAction?.Invoke(isVisible);
        }
        
        private void OnRightPanelModuleChanged(NavigationToViewRightPanelEnum view)
        {
            RightPanelViewChanged?.Invoke(view);
        }

        /// <summary>
        /// Share becomes enabled whenever an image is selected, overriding the module's value. A
        /// null parameter or no selection disables it.
        /// </summary>
        private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
        {
            _isEnabledShare = parameters?.SelectedModel != null;
            RaiseShareVisibilityChanged();
        }
        
        private void RaisePanelsViewButtonVisibilityChanged()
        {
            // The panels-view button is hidden in plugin mode, whatever the module allows.
            var isVisible = _isPanelsViewButtonVisible && _pluginHelper.IsPluginMode == false;
            PanelsViewButtonVisibilityChangedAction?.Invoke(isVisible);
        }

        private void RaiseCatalogNavigationEnabledChanged()
        {
            CatalogNavigationEnabledChanged?.Invoke(_isCatalogNavigationEnabled);
        }

        private void RaiseLeftPanelVisibilityChanged()
        {
            OnLeftPanelVisibilityChanged(_isLeftPanelVisible);
        }

        /// <summary>
        /// Sends the right-panel mode flag and the library flag, then the develop flag, which also
        /// needs a non-trash node.
        /// </summary>
        private void RaiseRightPanelModeButtonsEnabledChanged()
        {
            RightPanelModeButtonsEnabledChanged?.Invoke(_isRightPanelModuleChangeEnabled);
            LibraryButtonEnabledChanged?.Invoke(_isLibraryPanelChangeEnabled);
            RaiseDevelopButtonEnabledChanged();
        }

        /// <summary>
        /// Enables the mode buttons only when the module allows it and the update has at least one
        /// child image. For example, Preview with 3 images gives true; an empty update, or any
        /// image count in Erase, gives false. A null args gives false without reading ChildImages.
        /// </summary>
        private void OnGalleryImagesAdded(ImagesUpdatedArgs args)
        {
            _isRightPanelModuleChangeEnabled = _isRightPanelModuleChangeAllowedByModule && args != null && args.ChildImages.Any();
            RaiseRightPanelModeButtonsEnabledChanged();
        }

        /// <summary>
        /// Reads the trash state live, so the presets button hides on trash nodes even when the
        /// module would show it.
        /// </summary>
        private void RaisePresetsVisibilityChanged()
        {
            var isCurrentNodeTrash = _nodeNavigator.IsCurrentNodeTrash;
            var isVisible = _isPresetsPanelButtonVisible && isCurrentNodeTrash == false;
            PresetsVisibilityChangedAction?.Invoke(isVisible);
        }

        private void RaiseDevelopButtonEnabledChanged()
        {
            var isCurrentNodeTrash = _nodeNavigator.IsCurrentNodeTrash;
            var isEnabled = _isRightPanelModuleChangeEnabled && isCurrentNodeTrash == false;
            DevelopButtonEnabledChanged?.Invoke(isEnabled);
        }

        private void RaiseShareVisibilityChanged()
        {
            ShareVisibilityChanged?.Invoke(GetIsShareCanExecute());
        }

        /// <summary>
        /// Pushes every cached flag to listeners in a fixed order. Share reports the plain share
        /// flag, and the left-panel step goes through OnLeftPanelVisibilityChanged, re-sending the
        /// cached value.
        /// </summary>
        private void RaiseAllButtonsCanExecute()
        {
            RaiseCropButtonVisibilityChanged();
            RaiseCatalogNavigationEnabledChanged();
            RaiseShareVisibilityChanged();
            RaisePanelsViewButtonVisibilityChanged();
            RaiseLeftPanelVisibilityChanged();
            RaisePresetsVisibilityChanged();
            RaiseImageZoomCanExecute();
            RaiseImageCompareCanExecute();
            RaiseImageQuickCompareCanExecute();
            RaiseZoomInCanExecute();
            RaiseZoomOutCanExecute();
            RaiseRightPanelModeButtonsEnabledChanged();
            PresetsEnabledChanged?.Invoke();
            HistoryCanExecuteAction?.Invoke();
        }
    }
}
