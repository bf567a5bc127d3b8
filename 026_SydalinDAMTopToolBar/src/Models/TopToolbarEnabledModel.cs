/*
 * Works out which top toolbar buttons are enabled and visible from the current navigation module,
 * the selected image and node, the zoom limits and the panel visibility, and pushes that state to
 * a view layer through plain .NET events. The constructor wires everything up: Init subscribes to
 * Prism aggregator events on the UI thread, installs can-execute delegates on shared mediator
 * commands, and evaluates the current module once. A module change resets a set of private flags
 * to defaults, overrides them per module, then rebroadcasts every derived value. Later image,
 * gallery, zoom and panel events adjust single flags and raise only the affected notifications,
 * while the public Get…CanExecute methods compute their answers from the flags on demand.
 */
using System;
using System.Linq;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using static Common.Infrastructure.Events.ZoomEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Plugin;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.EventArgs;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;
using Prism.Events;
using IDispatcher = Common.Infrastructure.ApplicationEnvironment.IDispatcher;

namespace Sydalin.DAM.TopToolBar.Models
{
    public class TopToolbarEnabledModel
    {
        #region Fields

        /// <summary>
        /// Supplies the current catalog node's trash and lost-edits status; the two properties
        /// below read it live on every call instead of caching it.
        /// </summary>
        private readonly INodeNavigator _nodeNavigator;

        protected readonly Prism.Events.IEventAggregator _eventAggregator;
        /// <summary>
        /// Assigned in Init rather than in a field initializer, so every public method that
        /// executes a panel command relies on the constructor having finished Init.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;

        /// <summary>
        /// The zoom-in and zoom-out flags are reset together with _isEnabledZoom by the ZoomEnabled
        /// event and then narrowed one at a time by the scale-limit events; all three only count
        /// while _isAllButtonEnabled is true.
        /// </summary>
        private bool _isEnableZoomIn;
        private bool _isEnableZoomOut;
        private bool _isEnabledZoom;
        /// <summary>
        /// Gates history, the share popup and every zoom check. Unlike most flags it is not reset
        /// at the start of RaiseAllEnabledByModuleChanged, so a module whose case leaves it
        /// untouched inherits the value from the previous module.
        /// </summary>
        private bool _isAllButtonEnabled;

        private bool _isEnabledOpen;
        private bool _isEnabledQuickCompare;
        private bool _isEnabledCompare;
        private bool _isEnabledCrop;
        private bool _isEnabledTools;
        private bool _isFullScreenEnabled;
        private bool _isCatalogNavigationEnabled;

        private bool _isPanelsViewButtonVisible;
        private bool _isToolsButtonVisible;
        private bool _isPresetsPanelButtonVisible;

        /// <summary>
        /// Cached panel visibility, updated from the aggregator's visibility-changed events;
        /// ChangeRightPanelVisibility compares against _isRightPanelVisible to decide whether the
        /// toggle command is needed.
        /// </summary>
        private bool _isLeftPanelVisible;
        private bool _isRightPanelVisible;
        private bool _isImageAttributesPanelVisible;

        /// <summary>
        /// _isRightPanelModuleChangeEnabled is the live state, overwritten by module changes, image
        /// selection and gallery additions; _isRightPanelModuleChangeAllowedByModule keeps the
        /// module's verdict so that gallery additions cannot enable the buttons in a module that
        /// disables them.
        /// </summary>
        private bool _isRightPanelModuleChangeEnabled;
        private bool _isRightPanelModuleChangeAllowedByModule;
        private bool _isLibraryPanelChangeEnabled;

        /// <summary>
        /// Set per module and then recomputed from the selected image, so whichever of those two
        /// events came last decides the share state.
        /// </summary>
        private bool _isEnabledShare;

        internal bool IsCurrentNodeTrash => _nodeNavigator.IsCurrentNodeTrash;
        internal bool IsCurrentNodeLostEdits => _nodeNavigator.IsCurrentNodeLostEdits;

        #endregion Fields

        #region Delegates

        /// <summary>
        /// The parameterless events tell listeners to query the matching Get…CanExecute method
        /// again; the Action&lt;bool&gt; events below carry the already computed value instead.
        /// </summary>
        public event Action SharePopupCanExecuteAction;

        public event Action ZoomCanExecuteAction;

        public event Action ZoomInCanExecuteAction;

        public event Action ZoomOutCanExecuteAction;

        public event Action ImageCompareCanExecuteAction;

        public event Action ImageQuickCompareCanExecuteAction;

        public event Action HistoryCanExecuteAction;

        public event Action PresetsEnabledChanged;

        public event Action<bool> CatalogNavigationEnabledChanged;

        public event Action<bool> QuickPreviewVisibilityChangedAction;

        public event Action<bool> ImageCompareVisibilityChangedAction;

        public event Action<bool> LeftPanelVisibilityChangedAction;
        public event Action<bool> RightPanelVisibilityChangedAction;
        public event Action<bool> ImageAttributesPanelVisibilityChangedAction;
        public event Action<bool>       PanelsViewButtonVisibilityChangedAction;
        public event Action<bool>       ToolsButtonVisibilityChangedAction;
        public event Action<bool>       PresetsVisibilityChangedAction;
        public event Action<bool>       PresetsPanelVisibilityChangedAction;
        public event Action<bool> ToolsVisibilityChanged;

        public event Action<bool> RightPanelModeButtonsEnabledChanged;
        public event Action<bool> LibraryButtonEnabledChanged;
        public event Action<bool> DevelopButtonEnabledChanged;

        public event Action<NavigationToViewRightPanelEnum> RightPanelViewChanged;

        public event Action<NavigationToViewEnum> ViewModuleChanged;

        public event Action<bool> ShareVisibilityChanged;

        public event Action CropIsCheckedChanged;

        #endregion Delegates

        public TopToolbarEnabledModel(INodeNavigator nodeNavigator)
        {
            _nodeNavigator = nodeNavigator;
            // The aggregator comes from a process-wide container rather than from a constructor
            // argument, so events published anywhere through that container reach this model.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            // Init must run after _nodeNavigator is assigned, because it ends by evaluating the
            // current module, which reads IsCurrentNodeTrash and IsCurrentNodeLostEdits through
            // the navigator.
            Init();
        }

        #region Public methods
        
        /// <summary>
        /// The new state is not set here; it comes back through PresetsPanelVisibilityChanged and
        /// is forwarded by OnPresetsPanelVisibilityChanged.
        /// </summary>
        public void PresetsPanelVisibilityChange()
        {
            _mediatorContainer.PanelsVisibilityCommands
                              .PresetsPanelVisibilityChange.Execute();
        }

        /// <summary>
        /// Library, Develop and Info all go through ChangeRightPanelVisibility; only the target
        /// right-panel module differs.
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
        /// These visibility commands take no target state. ChangeRightPanelVisibility executes
        /// RightPanelVisibilityChange only when the cached state differs from the requested one, so
        /// it treats the command as a toggle.
        /// </summary>
        public void RightPanelIsVisibleChanged()
        {
            _mediatorContainer.PanelsVisibilityCommands
                              .RightPanelVisibilityChange.Execute();
        }

        public void StripePanelIsVisibleChanged()
        {
            _mediatorContainer.PanelsVisibilityCommands
                              .LeftPanelVisibilityChange.Execute();
        }

        public void ImageAttributesPanelIsVisibleChanged()
        {
            _mediatorContainer.PanelsVisibilityCommands
                              .ImageAttributesPanelVisibilityChange.Execute();
        }

        /// <summary>
        /// Publishes the requested right-panel module first, toggles the panel only when its cached
        /// visibility differs from isVisible, and finally asks for the filters panel to be hidden.
        /// Example: Develop is checked (true) while the right panel is hidden, so the toggle runs
        /// once. Develop is checked while the panel is already visible, so only the module
        /// switches. Unchecking while the panel is visible toggles it closed.
        /// </summary>
        private void ChangeRightPanelVisibility(bool isVisible, NavigationToViewRightPanelEnum navigationMode )
        {
            // This model subscribes to the same event in Init, so OnRightPanelModuleChanged also
            // forwards this module to RightPanelViewChanged.
            _eventAggregator
                .GetEvent<NavigationToModuleRightPanelEvent>()
                .Publish(navigationMode);

            if (_isRightPanelVisible != isVisible)
            {
                _mediatorContainer.PanelsVisibilityCommands
                                  .RightPanelVisibilityChange.Execute();
            }

            // Published on every call, so any right-panel module request also hides the filters
            // panel.
            _eventAggregator
                .GetEvent<FiltersPanelVisibilityChanged>().Publish(false);
        }

        /// <summary>
        /// Reflects only the module flag; OnRaiseToolsVisibilityChanged pushes this same answer
        /// through ToolsVisibilityChanged.
        /// </summary>
        public bool GetIsToolsCanExecute()
        {
            if (!_isEnabledTools)
            {
                return false;
            }

            return true;
        }

        public bool GetIsShareCanExecute()
        {
            return _isEnabledShare;
        }

        public bool GetIsCropCanExecute()
        {
            if (!_isEnabledCrop)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Init installs this method and the quick-compare one below as the mediator commands'
        /// can-execute delegates, so the commands read these answers directly. A lost-edits node
        /// blocks both, whatever the module.
        /// </summary>
        public bool GetIsImageCompareCanExecute()
        {
            return _isEnabledCompare && !IsCurrentNodeLostEdits;
        }

        public bool GetIsImageQuickCompareCanExecute()
        {
            return _isEnabledQuickCompare && !IsCurrentNodeLostEdits;
        }

        public bool GetIsFullScreenModeCanExecute()
        {
            return _isFullScreenEnabled;
        }

        /// <summary>
        /// Trash and lost-edits nodes disable presets outright. Otherwise the modules listed below
        /// disable them, and any other module, such as Content or Preview, falls through to the
        /// PresetsForAll permission.
        /// </summary>
        public bool GetPresetsCommandCanExecute()
        {
            if (IsCurrentNodeTrash || IsCurrentNodeLostEdits)
            {
                return false;
            }

            // Reads the module from NavigationManager at call time instead of using a stored
            // value.
            var tile = NavigationManager.Instance.GetCurrentModule();

            return tile == NavigationToViewEnum.None
                   || tile == NavigationToViewEnum.ContentCatalog
                   || tile == NavigationToViewEnum.Import
                   || tile == NavigationToViewEnum.Export
                   || tile == NavigationToViewEnum.Share
                   || tile == NavigationToViewEnum.Print
                   || tile == NavigationToViewEnum.Trashcan
                   || tile == NavigationToViewEnum.NotExists
                   || tile == NavigationToViewEnum.PrintPreview
                   || tile == NavigationToViewEnum.ImageAttributesControl
                       ? false
                       : ApplicationHelper.Instance.IsEnabled(PermissionEnum.PresetsForAll);
        }

        /// <summary>
        /// Uses the same module exclusion list as presets, but is gated by the ShowRightPanel
        /// permission and has no trash or lost-edits node check.
        /// </summary>
        public bool GetAdjustersCommandCanExecute()
        {
            var view = NavigationManager.Instance.GetCurrentModule();

            return view == NavigationToViewEnum.None
                   || view == NavigationToViewEnum.ContentCatalog
                   || view == NavigationToViewEnum.Import
                   || view == NavigationToViewEnum.Export
                   || view == NavigationToViewEnum.Share
                   || view == NavigationToViewEnum.Print
                   || view == NavigationToViewEnum.Trashcan
                   || view == NavigationToViewEnum.NotExists
                   || view == NavigationToViewEnum.PrintPreview
                   || view == NavigationToViewEnum.ImageAttributesControl
                       ? false
                       : ApplicationHelper.Instance.IsEnabled(PermissionEnum.ShowRightPanel);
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
        /// Depends only on _isAllButtonEnabled, which changes only during module evaluation; that
        /// evaluation ends in RaiseAllButtonsCanExecute, which raises HistoryCanExecuteAction.
        /// </summary>
        public bool GetIsHistoryCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs both the module-wide button gate and the share flag, whereas GetIsShareCanExecute
        /// checks only the share flag.
        /// </summary>
        public bool GetIsSharePopupCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            if (!_isEnabledShare)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Zoom is available only when the module enables all buttons and the last ZoomEnabled
        /// event carried true.
        /// </summary>
        public bool GetIsZoomCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return _isEnabledZoom;
        }

        /// <summary>
        /// Example: ZoomEnabled(true) sets zoom, zoom in and zoom out to true. A later
        /// IsCanIncreaseScaleChanged(false) clears only _isEnableZoomIn, so zoom in is disabled
        /// while zoom out stays enabled. A ZoomEnabled(false) then disables all three.
        /// </summary>
        public bool GetIsZoomInCanExecute()
        {
            return GetIsZoomCanExecute() && _isEnableZoomIn;
        }

        public bool GetIsZoomOutCanExecute()
        {
            return GetIsZoomCanExecute() && _isEnableZoomOut;
        }

        #endregion Public methods


        #region Private methods

        private void Init()
        {
            _isEnabledOpen = false;

            // Cached for the public panel toggle methods, which dereference it without a null
            // check.
            _mediatorContainer = CommandMediatorContainer
                .Instance.GetMediator<ICommonCommandMediatorContainer>();

            // Prism delivers each handler on the UI thread, so flag updates and the events raised
            // from them happen there. Subscriptions without keepSubscriberReferenceAlive are held
            // weakly by Prism and do not keep this model alive.
            _eventAggregator.GetEvent<IsCanReduceScaleChangedEvent>().Subscribe(OnIsCanReduceScaleChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<IsCanIncreaseScaleChangedEvent>().Subscribe(OnIsCanIncreaseScaleChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(OnPresetsPanelVisibilityChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<LeftPanelVisibilityChanged>().Subscribe(OnLeftPanelVisibilityChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<RightPanelVisibilityChanged>().Subscribe(OnRightPanelVisibleChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<ImageAttributesPanelVisibilityChanged>().Subscribe(OnImageAttributesPanelVisibleChangedEvent, ThreadOption.UIThread);
            _eventAggregator
                .GetEvent<NavigationToModuleRightPanelEvent>()
                .Subscribe(OnRightPanelModuleChanged, ThreadOption.UIThread);

            _eventAggregator.GetEvent<ZoomEnabled>().Subscribe(OnZoomEnabledChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CompareEnabled>().Subscribe(OnCompareEnabledChangedEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Subscribe(OnQuickCompareEnabledChangedEvent, ThreadOption.UIThread);
            _eventAggregator
                .GetEvent<Sydalin.DAM.Core.DAMEvents.SelectedImageModelChanged>()
                .Subscribe(OnSelectedImageModelChanged, ThreadOption.UIThread);

            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
            // These two subscriptions are held strongly, so the aggregator keeps this model alive
            // and receiving gallery and node changes.
            _eventAggregator.GetEvent<Sydalin.DAM.Core.DAMEvents.GalleryImagesAdded>()
                .Subscribe(OnGalleryImagesAdded, ThreadOption.UIThread, keepSubscriberReferenceAlive: true);

            _eventAggregator.GetEvent<Sydalin.DAM.Core.DAMEvents.SelectedNodeModelChanged>()
                .Subscribe(OnSelectedNodeModelChanged, ThreadOption.UIThread, keepSubscriberReferenceAlive: true);

            var commandMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // From here on, the mediator's Compare, QuickCompare and FullScreen commands ask this
            // model whether they can run, so the flags behind these three methods decide those
            // commands directly.
            commandMediator.ContentCommands.Compare.FunctionCanExecute = GetIsImageCompareCanExecute;
            commandMediator.ContentCommands.QuickCompare.FunctionCanExecute = GetIsImageQuickCompareCanExecute;
            commandMediator.ContentCommands.FullScreen.FunctionCanExecute = GetIsFullScreenModeCanExecute;

            // Evaluates the module that is already current at construction, so the flags start
            // from that module instead of waiting for the first navigation event. No listener can
            // be attached yet, so this first broadcast reaches nobody; Initialize repeats it.
            OnNavigationToModule(NavigationManager.Instance.GetCurrentModule());
        }

        /// <summary>
        /// Lets subscribers attached after construction receive the current state. The rebroadcast
        /// is queued on the given dispatcher, and a null dispatcher skips it.
        /// </summary>
        public void Initialize(IDispatcher containerUiDispatcher)
        {
            if (containerUiDispatcher != null)
            {
                containerUiDispatcher.InvokeAsync(RaiseAllButtonsCanExecute);
            }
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
        /// Resets the shared flags to defaults, applies the per-module overrides, saves the
        /// module's right-panel verdict, then rebroadcasts everything. _isAllButtonEnabled and
        /// _isLeftPanelVisible are not reset here and keep their earlier values unless a case sets
        /// them; _isEnabledZoom is not touched at all.
        /// </summary>
        private void RaiseAllEnabledByModuleChanged(NavigationToViewEnum view)
        {
            _isEnabledCrop = false;
            _isEnabledTools = true;
            _isToolsButtonVisible = true;
            _isFullScreenEnabled = false;
            _isEnabledCompare = true;
            _isEnabledQuickCompare = true;
            _isCatalogNavigationEnabled = true;

            _isRightPanelModuleChangeEnabled = true;
            _isLibraryPanelChangeEnabled = true;

            _isPanelsViewButtonVisible = false;
            _isPresetsPanelButtonVisible = false;

            _isEnabledShare = true;

            // A module without a case keeps the defaults above. Example: Preview ends with crop
            // and all buttons enabled, and with compare, catalog navigation, share and both
            // right-panel flags disabled.
            switch (view)
            {
                case NavigationToViewEnum.InternalPlugin:

                    _isPanelsViewButtonVisible = true;
                    _isPresetsPanelButtonVisible = true;
                    _isCatalogNavigationEnabled = true;

                    break;

                // Also raises the compare and quick-preview visibility events right away, before
                // the general rebroadcast at the end.
                case NavigationToViewEnum.RegionOfInterestPreview:

                    ImageCompareVisibilityChangedAction?.Invoke(false);
                    QuickPreviewVisibilityChangedAction?.Invoke(false);
                    _isAllButtonEnabled = true;
                    _isToolsButtonVisible = false;
                    _isLeftPanelVisible = false;
                    _isCatalogNavigationEnabled = true;
                    _isEnabledShare = true;
                    break;

                case NavigationToViewEnum.None:
                    _isEnabledOpen = false;
                    _isEnabledShare = false;
                    _isEnabledTools = false;
                    break;
                case NavigationToViewEnum.ContentCatalog:
                    _isEnabledOpen = true;
                    _isEnabledShare = false;
                    _isEnabledTools = false;
                    break;
                case NavigationToViewEnum.Import:
                case NavigationToViewEnum.Export:
                    _isEnabledOpen = false;
                    _isEnabledShare = false;
                    _isEnabledTools = false;
                    break;

                case NavigationToViewEnum.NotExists:

                    _isAllButtonEnabled = false;
                    _isEnabledOpen = false;
                    _isEnabledShare = false;
                    _isEnabledTools = false;
                    break;

                // Content is the only module that enables full screen. It also shows compare and
                // quick preview, and shows the presets button only with the PresetsForAll
                // permission.
                case NavigationToViewEnum.Content:
                    ImageCompareVisibilityChangedAction?.Invoke(true);
                    QuickPreviewVisibilityChangedAction?.Invoke(true);

                    _isPanelsViewButtonVisible = true;
                    _isPresetsPanelButtonVisible = ApplicationHelper.Instance.IsEnabled(PermissionEnum.PresetsForAll);
                    _isFullScreenEnabled = true;
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledCrop = true;
                    _isCatalogNavigationEnabled = true;
                    break;

                case NavigationToViewEnum.Preview:
                    _isLeftPanelVisible = false;
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledCrop = true;

                    _isPanelsViewButtonVisible = true;
                    _isPresetsPanelButtonVisible = ApplicationHelper.Instance.IsEnabled(PermissionEnum.PresetsForAll);

                    _isEnabledCompare = false;
                    _isCatalogNavigationEnabled = false;

                    _isRightPanelModuleChangeEnabled = false;
                    _isLibraryPanelChangeEnabled = false;

                    _isEnabledShare = false;

                    break;
                case NavigationToViewEnum.Retouch:
                    _isLeftPanelVisible = false;
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledCrop = true;

                    _isPanelsViewButtonVisible = true;
                    _isPresetsPanelButtonVisible = ApplicationHelper.Instance.IsEnabled(PermissionEnum.PresetsForAll);

                    _isEnabledCompare = false;
                    _isCatalogNavigationEnabled = false;

                    _isRightPanelModuleChangeEnabled = false;
                    _isLibraryPanelChangeEnabled = false;

                    _isEnabledShare = false;

                    break;

                case NavigationToViewEnum.Composition:
                    _isLeftPanelVisible = false;
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledCrop = true;

                    _isPanelsViewButtonVisible = true;
                    _isPresetsPanelButtonVisible = ApplicationHelper.Instance.IsEnabled(PermissionEnum.PresetsForAll);

                    _isEnabledCompare = false;
                    _isCatalogNavigationEnabled = false;

                    _isRightPanelModuleChangeEnabled = false;
                    _isLibraryPanelChangeEnabled = false;

                    _isEnabledShare = false;

                    break;

                // Share, Print and PrintPreview leave _isAllButtonEnabled as it was, so zoom,
                // history and share popup availability there depend on the module visited before.
                case NavigationToViewEnum.Share:

                    _isLeftPanelVisible = false;
                    _isEnabledOpen = true;
                    _isEnabledCrop = true;
                    _isEnabledCompare = false;
                    _isEnabledQuickCompare = false;
                    _isCatalogNavigationEnabled = false;

                    _isEnabledShare = false;
                    _isRightPanelModuleChangeEnabled = false;
                    _isLibraryPanelChangeEnabled = false;

                    break;

                case NavigationToViewEnum.Print:
                    _isLeftPanelVisible = false;
                    _isEnabledCrop = true;
                    _isEnabledOpen = true;
                    _isEnabledCompare = false;
                    _isCatalogNavigationEnabled = false;

                    _isRightPanelModuleChangeEnabled = false;
                    _isLibraryPanelChangeEnabled = false;

                    _isEnabledShare = false;

                    break;

                case NavigationToViewEnum.PrintPreview:
                    _isLeftPanelVisible = false;
                    _isEnabledCrop = true;
                    _isEnabledOpen = true;
                    _isEnabledCompare = false;
                    _isCatalogNavigationEnabled = false;

                    _isRightPanelModuleChangeEnabled = false;
                    _isLibraryPanelChangeEnabled = false;

                    _isEnabledShare = false;

                    break;

                // Trashcan keeps tools, compare, quick compare and catalog navigation from the
                // defaults and only turns off share.
                case NavigationToViewEnum.Trashcan:
                    _isEnabledOpen = true;
                    _isEnabledShare = false;
                    break;

                case NavigationToViewEnum.ImageAttributesControl:
                    _isLeftPanelVisible = false;
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledShare = false;
                    _isEnabledCompare = false;
                    _isEnabledQuickCompare = false;
                    _isEnabledCrop = true;
                    _isCatalogNavigationEnabled = false;

                    _isRightPanelModuleChangeEnabled = false;
                    _isLibraryPanelChangeEnabled = false;

                    break;

                case NavigationToViewEnum.AISelectionPreview:
                    _isEnabledOpen = true;
                    _isEnabledCrop = true;
                    _isEnabledShare = false;
                    break;
            }
            // Captured after the switch so that OnGalleryImagesAdded can later combine the
            // module's verdict with whether images exist.
            _isRightPanelModuleChangeAllowedByModule = _isRightPanelModuleChangeEnabled;

            // Carries no value and is raised before the full rebroadcast below.
            CropIsCheckedChanged?.Invoke();

            RaiseAllButtonsCanExecute();
        }

        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            // Set before the module evaluation, and most cases in the switch overwrite it.
            _isEnabledOpen = view != NavigationToViewEnum.Export;

            RaiseAllEnabledByModuleChanged(view);
            // Raised only after all flags are recomputed and broadcast, so listeners reacting to
            // the module see the new state.
            ViewModuleChanged?.Invoke(view);
        }

        /// <summary>
        /// A node change re-evaluates only the Develop button, which depends on the node's trash
        /// and lost-edits status.
        /// </summary>
        private void OnSelectedNodeModelChanged(CatalogNodeModel currentNode)
        {
            RaiseDevelopButtonEnabledChanged();
        }

        /// <summary>
        /// Enabling or disabling zoom also overwrites both direction flags, so any scale-limit
        /// state received before this event is discarded.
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
        /// Narrows zoom out only; the module gate and the ZoomEnabled gate still apply through
        /// GetIsZoomOutCanExecute.
        /// </summary>
        private void OnIsCanReduceScaleChanged(bool isCanReduce)
        {
            _isEnableZoomOut = isCanReduce;
            RaiseZoomOutCanExecute();
        }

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
        /// OnRaiseLeftPanelVisibilityChanged reuses this handler to rebroadcast the cached value.
        /// </summary>
        private void OnLeftPanelVisibilityChanged(bool isVisible)
        {
            _isLeftPanelVisible = isVisible;
            LeftPanelVisibilityChangedAction?.Invoke(isVisible);
        }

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
        /// A null parameter or a null selection disables share and the right-panel mode buttons,
        /// and the &amp;&amp; short-circuit keeps SelectedModel from being dereferenced in that
        /// case. With a selection, share depends on whether the image exists, while the mode
        /// buttons are enabled without consulting the module's verdict.
        /// </summary>
        private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
        {
            bool isSelected = parameters?.SelectedModel != null;

            _isEnabledShare = isSelected && parameters.SelectedModel.GetIsImageExist();
            OnRaiseShareVisibilityChanged();

            _isRightPanelModuleChangeEnabled = isSelected;
            RaiseRightPanelModeButtonsEnabledChanged();
        }

        /// <summary>
        /// The panels view button stays hidden in plugin mode, whatever the module says.
        /// </summary>
        private void OnRaisePanelsViewButtonVisibilityChanged()
        {
            bool isButtonVisible = _isPanelsViewButtonVisible && !PluginHelper.Instance.IsPluginMode;

            PanelsViewButtonVisibilityChangedAction?.Invoke(isButtonVisible);
        }

        private void OnRaiseToolsButtonVisibilityChanged()
        {
            bool isButtonVisible = _isToolsButtonVisible;

            ToolsButtonVisibilityChangedAction?.Invoke(isButtonVisible);
        }

        private void OnRaiseToolsVisibilityChanged()
        {
            ToolsVisibilityChanged?.Invoke(GetIsToolsCanExecute());
        }

        private void OnRaiseCatalogNavigationEnabledChanged()
        {
            CatalogNavigationEnabledChanged?.Invoke(_isCatalogNavigationEnabled);
        }

        private void OnRaiseLeftPanelVisibilityChanged()
        {
            OnLeftPanelVisibilityChanged(_isLeftPanelVisible);
        }

        /// <summary>
        /// The mode buttons, Library and Develop are raised together; Develop is also turned off
        /// for trash or lost-edits nodes.
        /// </summary>
        private void RaiseRightPanelModeButtonsEnabledChanged()
        {
            RightPanelModeButtonsEnabledChanged?.Invoke(_isRightPanelModuleChangeEnabled);

            LibraryButtonEnabledChanged?.Invoke(_isLibraryPanelChangeEnabled);
            RaiseDevelopButtonEnabledChanged();
        }

        /// <summary>
        /// Empty or null image lists disable the right panel mode buttons. Any added child image
        /// enables them where the module allows it.
        /// </summary>
        private void OnGalleryImagesAdded(ImagesUpdatedArgs args)
        {
            // Example: in Preview the module's verdict is false, so even a non-empty list leaves
            // the buttons disabled. In Content, null args or null ChildImages give false through
            // the ?? fallback, and one or more images give true.
            _isRightPanelModuleChangeEnabled = _isRightPanelModuleChangeAllowedByModule && (args?.ChildImages?.Any() ?? false);
            RaiseRightPanelModeButtonsEnabledChanged();
        }

        /// <summary>
        /// Combines the module's presets button flag, which already includes the PresetsForAll
        /// permission where a case sets it, with the trash and lost-edits node check.
        /// </summary>
        private void OnRaisePresetsVisibilityChanged()
        {
            bool isCurrentNodeTrashOrLostEdits = IsCurrentNodeTrash || IsCurrentNodeLostEdits;

            bool isEnabled = _isPresetsPanelButtonVisible && !isCurrentNodeTrashOrLostEdits;

            PresetsVisibilityChangedAction?.Invoke(isEnabled);
        }

        private void RaiseDevelopButtonEnabledChanged()
        {
            bool isCurrentNodeTrashOrLostEdits = IsCurrentNodeTrash || IsCurrentNodeLostEdits;

            var isEnabled = _isRightPanelModuleChangeEnabled && !isCurrentNodeTrashOrLostEdits;

            DevelopButtonEnabledChanged?.Invoke(isEnabled);
        }

        private void OnRaiseShareVisibilityChanged()
        {
            ShareVisibilityChanged?.Invoke(GetIsShareCanExecute());
        }

        /// <summary>
        /// Pushes every derived value to listeners: the visibility and enabled events first, then
        /// the can-execute signals, then the right-panel buttons, presets and history. It runs at
        /// the end of every module evaluation and from Initialize.
        /// </summary>
        private void RaiseAllButtonsCanExecute()
        {
            OnRaiseToolsVisibilityChanged();

            OnRaiseCatalogNavigationEnabledChanged();
            OnRaiseShareVisibilityChanged();
            OnRaisePanelsViewButtonVisibilityChanged();
            OnRaiseLeftPanelVisibilityChanged();
            OnRaisePresetsVisibilityChanged();
            OnRaiseToolsButtonVisibilityChanged();

            RaiseImageZoomCanExecute();
            RaiseImageCompareCanExecute();
            RaiseImageQuickCompareCanExecute();
            RaiseZoomInCanExecute();
            RaiseZoomOutCanExecute();
            RaiseRightPanelModeButtonsEnabledChanged();
            PresetsEnabledChanged?.Invoke();
            HistoryCanExecuteAction?.Invoke();
        }

        #endregion Private methods
    }
}
