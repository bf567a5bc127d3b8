/*
 * Holds the enabled state of the top-toolbar buttons and reports changes through public callback
 * fields. State comes from Prism events that Init subscribes on the UI thread. A navigation event
 * resets the per-module flags in RaiseAllEnabledByModuleChanged, while zoom, compare and
 * quick-compare events each update their own flags. The Get... methods compute can-execute answers
 * from these flags, most of them gated by _isAllButtonEnabled, and InitCommands binds several of
 * them to shared mediator commands. Most callbacks take no argument, so listeners read the current
 * state back through the Get... methods; the Action<bool> callbacks pass a visibility value
 * directly.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using static Common.Infrastructure.Events.ZoomEvents;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Plugin;
using Prism.Events;
using System;

namespace Sydalin.TopToolbar.Models
{
    public class TopToolbarEnabledModel
    {
        #region Fields

        #region IsEnabled_Open_Export_Tools_Share_Fields

        /// <summary>
        /// Each ZoomEnabled event sets zoom-in and zoom-out to its value; after that the
        /// scale-change events can narrow each one separately.
        /// </summary>
        private bool _isEnableZoomIn;
        private bool _isEnableZoomOut;
        private bool _isEnabledZoom;

        /// <summary>
        /// Master gate for most Get... methods. Only navigation to Magic, Preview, Creative,
        /// People, Travel or Crop sets it true, and only StyleTemplates sets it false. Every other
        /// module keeps the value the previous module left, so Magic followed by Sky leaves it
        /// true.
        /// </summary>
        private bool _isAllButtonEnabled;
        private bool _isEnabledOpen;
        /// <summary>
        /// Set only by the QuickCompareEnabled and CompareEnabled events, never by navigation.
        /// </summary>
        private bool _isEnabledQuickCompare;
        private bool _isEnabledCompare;
        /// <summary>
        /// Reset to true on every navigation, then cleared for None, Import, MetaData,
        /// FinishImport, StyleTemplates, Crop and SkyReplacer.
        /// </summary>
        private bool _isEnabledExport;
        /// <summary>
        /// Reset to false on every navigation and enabled per module; in plugin mode it also
        /// requires the plugin manager's IsCanCrop.
        /// </summary>
        private bool _isEnabledCrop;
        private bool _isEnabledTools;
        private bool _isEnabledShare;
        /// <summary>
        /// Only navigation to Magic turns full screen on; every other navigation resets it to
        /// false.
        /// </summary>
        private bool _isFullScreenEnabled;
        #endregion

        #endregion

        #region Protected fields

        /// <summary>
        /// Read only during navigation, to restrict crop in plugin mode.
        /// </summary>
        protected readonly IPluginManager _pluginManager;

        protected readonly IEventAggregator _eventAggregator;

        #endregion

        #region Events
        /// <summary>
        /// Raised after all flags and callbacks for the new module have been updated.
        /// </summary>
        public event Action<NavigationToViewEnum> ViewModuleChanged;

        #endregion // Events

        #region Actions

        /// <summary>
        /// Callback fields are assigned by the consumer; any field left null is skipped by the
        /// null-conditional calls.
        /// </summary>
        public Action OpenCanExecuteAction;

        public Action SharePopupCanExecuteAction;

        public Action ZoomCanExecuteAction;

        public Action ZoomInCanExecuteAction;

        public Action ZoomOutCanExecuteAction;

        public Action ImageCompareCanExecuteAction;

        public Action ImageQuickCompareCanExecuteAction;

        public Action UndoCanExecuteAction;

        public Action RedoCanExecuteAction;

        public Action HistoryCanExecuteAction;

        public Action ResetHistoryCanExecuteAction;

        public Action CropEnabledChanged;

        public Action CancelEnabledChanged;

        public Action ApplyEnabledChanged;

        public Action PresetsEnabledChanged;

        public Action AdjustersEnabledChanged;

        /// <summary>
        /// Each visibility callback forwards the boolean from its event unchanged.
        /// </summary>
        public Action<bool> RightPanelVisibilityAction;

        public Action<bool> PresetsPanelVisibilityChangedAction;

        public Action<bool> PresetsVisibilityChangedAction;

        public Action<bool> AdjustersVisibilityChangedAction;

        public Action<bool> LayersVisibilityChanged;

        public Action<bool> HistogramVisibilityChanged;

        public Action<bool> ToolsVisibilityChanged;

        public Action<bool> ShareVisibilityChanged;

        /// <summary>
        /// Raised on every navigation before the can-execute callbacks, so listeners can re-read
        /// GetCropIsChecked.
        /// </summary>
        public Action CropIsCheckedChanged;
        #endregion


        #region Ctor

        /// <summary>
        /// Both dependencies are assigned before Init, because Init subscribes through
        /// _eventAggregator and later navigation handlers read _pluginManager.
        /// </summary>
        public TopToolbarEnabledModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _pluginManager = PluginManager.Instance;
            Init();
        }

        #endregion

        #region Tools

        /// <summary>
        /// Unlike most checks here, this one ignores _isAllButtonEnabled, so Tools follows the
        /// module switch alone.
        /// </summary>
        public bool GetIsToolsCanExecute()
        {
            if (!_isEnabledTools)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Also ignores the master gate; ShareVisibilityChanged passes this value after each
        /// navigation.
        /// </summary>
        public bool GetIsShareCanExecute()
        {
            return _isEnabledShare;
        }

        /// <summary>
        /// Returns the flag after the module switch and any plugin restriction, without the master
        /// gate.
        /// </summary>
        public bool GetIsCropCanExecute()
        {
            if (!_isEnabledCrop)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks only the master gate, not _isEnabledExport; the share popup below needs both.
        /// </summary>
        public bool GetIsExportCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires the master gate and the export flag. For example, Crop sets the gate true but
        /// export false, so the popup is disabled there.
        /// </summary>
        public bool GetIsSharePopupCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            if (!_isEnabledExport)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs both the master gate and the value from the last ZoomEnabled event.
        /// </summary>
        public bool GetIsZoomCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }
            return _isEnabledZoom;
        }

        public bool GetIsImageCompareCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            if (!_isEnabledCompare)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only after navigating to Magic; the gate is also true there, and any later
        /// navigation clears the full-screen flag.
        /// </summary>
        public bool GetIsFullScreenModeCanExecute()
        {
            return _isFullScreenEnabled && _isAllButtonEnabled;
        }

        public bool GetIsImageQuickCompareCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            if (!_isEnabledQuickCompare)
            {
                return false;
            }

            return true;
        }

        public bool GetIsCropModeCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// InitCommands also ANDs this with GetIsZoomCanExecute. Example: ZoomEnabled true followed
        /// by IsCanIncreaseScaleChanged false gives zoom-in false while zoom-out stays true.
        /// </summary>
        public bool GetIsZoomInCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return _isEnableZoomIn;
        }

        public bool GetIsZoomOutCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return _isEnableZoomOut;
        }

        /// <summary>
        /// These remaining checks depend on the master gate alone.
        /// </summary>
        public bool GetIsShareFacebookCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        public bool GetIsHistoryCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        public bool GetIsUndoCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        public bool GetIsRedoCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        public bool GetIsCancelCommandCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        public bool GetIsApplyCommandCanExecute()
        {
            if (!_isAllButtonEnabled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the current module from NavigationManager at call time instead of a cached flag.
        /// The listed modules return false; any other module returns whether
        /// PermissionEnum.HidePresetsList is enabled.
        /// </summary>
        public bool GetPresetsCommandCanExecute()
        {
            switch (NavigationManager.Instance.GetCurrentModule())
            {
                case NavigationToViewEnum.None:
                case NavigationToViewEnum.MetaData:
                case NavigationToViewEnum.FinishImport:
                case NavigationToViewEnum.Import:
                case NavigationToViewEnum.Portrait:
                case NavigationToViewEnum.FaceAi:
                case NavigationToViewEnum.Perfect:
                case NavigationToViewEnum.Sky:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.StyleTemplates:
                    {
                        return false;
                    }
                default:
                    {
                        return ApplicationHelper.Instance.IsEnabled(PermissionEnum.HidePresetsList);
                    }
            }
        }

        /// <summary>
        /// Uses the same module list as presets, but every other module returns whether
        /// PermissionEnum.ShowRightPanel is enabled.
        /// </summary>
        public bool GetAdjustersCommandCanExecute()
        {
            switch (NavigationManager.Instance.GetCurrentModule())
            {
                case NavigationToViewEnum.None:
                case NavigationToViewEnum.MetaData:
                case NavigationToViewEnum.FinishImport:
                case NavigationToViewEnum.Import:
                case NavigationToViewEnum.Portrait:
                case NavigationToViewEnum.FaceAi:
                case NavigationToViewEnum.Perfect:
                case NavigationToViewEnum.Sky:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.StyleTemplates:
                    {
                        return false;
                    }
                default:
                    {
                        return ApplicationHelper.Instance.IsEnabled(PermissionEnum.ShowRightPanel);
                    }
            }
        }

        /// <summary>
        /// True exactly when NavigationManager reports Crop as the current module.
        /// </summary>
        public bool GetCropIsChecked()
        {
            return NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Crop);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Every subscription uses ThreadOption.UIThread, so handlers, and the callbacks they
        /// invoke, run on the UI thread.
        /// </summary>
        private void Init()
        {
            _isEnabledOpen = false;

            _eventAggregator.GetEvent<IsCanReduceScaleChangedEvent>().Subscribe(OnIsCanReduceScaleChanged,
                ThreadOption.UIThread);

            _eventAggregator.GetEvent<IsCanIncreaseScaleChangedEvent>().Subscribe(OnIsCanIncreaseScaleChanged,
                ThreadOption.UIThread);

            _eventAggregator.GetEvent<RightPanelVisibilityChanged>().Subscribe(OnRightPanelVisibilityChanged,
                ThreadOption.UIThread);

            _eventAggregator.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(OnPresetsPanelVisibilityChanged,
                ThreadOption.UIThread);

            _eventAggregator.GetEvent<LayersVisibilityChangedEvent>().Subscribe(OnLayersVisibilityChangedEvent,
                ThreadOption.UIThread);

            _eventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Subscribe(OnHistogramVisibilityChangedEvent,
                ThreadOption.UIThread);

            _eventAggregator.GetEvent<ZoomEnabled>().Subscribe(OnZoomEnabledChangedEvent, ThreadOption.UIThread);

            _eventAggregator.GetEvent<CompareEnabled>().Subscribe(OnCompareEnabledChangedEvent, ThreadOption.UIThread);

            _eventAggregator.GetEvent<QuickCompareEnabled>().Subscribe(OnQuickCompareEnabledChangedEvent, ThreadOption.UIThread);

            _eventAggregator.GetEvent<OpenEnabledInitialized>().Subscribe(OnOpenEnabledInitializedEvent, ThreadOption.UIThread);

            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);

            // The lambdas bound here read fields when evaluated, so they see later flag changes
            // without being rebound.
            InitCommands();
        }
        /// <summary>
        /// Also called from RaiseAllButtonsCanExecute, so each navigation re-raises the open
        /// callback.
        /// </summary>
        private void OnOpenEnabledInitializedEvent()
        {
            OpenCanExecuteAction?.Invoke();
        }

        private void InitCommands()
        {
            // Each FunctionCanExecute lambda captures this instance, so the shared commands query
            // this model's current state.
            var commonMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            commonMediator.ContentCommands.Compare.FunctionCanExecute = () => GetIsImageCompareCanExecute();
            commonMediator.ContentCommands.QuickCompare.FunctionCanExecute = () => GetIsImageQuickCompareCanExecute();

            // Zoom in and out each need both the general zoom check and their own scale flag;
            // Zoom100 needs only the general check.
            commonMediator.ContentCommands.ZoomIn.FunctionCanExecute = () => GetIsZoomCanExecute() && GetIsZoomInCanExecute();
            commonMediator.ContentCommands.ZoomOut.FunctionCanExecute = () => GetIsZoomCanExecute() && GetIsZoomOutCanExecute();
            commonMediator.ContentCommands.Zoom100.FunctionCanExecute = () => GetIsZoomCanExecute();

            commonMediator.ContentCommands.FullScreen.FunctionCanExecute = () => GetIsFullScreenModeCanExecute();

            // These commands depend on the master gate alone.
            commonMediator.ContentCommands.FitToScreen.FunctionCanExecute = () => _isAllButtonEnabled;

            commonMediator.PanelsVisibilityCommands.ImageInfoVisibilityChange.FunctionCanExecute = () => _isAllButtonEnabled;

            commonMediator.PanelsVisibilityCommands.LayersPanelVisibilityChange.FunctionCanExecute = () => _isAllButtonEnabled;

            commonMediator.PanelsVisibilityCommands.HistoharmPanelVisibilityChange.FunctionCanExecute = () => _isAllButtonEnabled;

            commonMediator.PanelsVisibilityCommands.ChangeBackground.FunctionCanExecute = () => _isAllButtonEnabled;

            commonMediator.ToolsCommands.ShowHideClipping.FunctionCanExecute =  () => _isAllButtonEnabled;
        }

        /// <summary>
        /// Open is set for any module except FinishImport, but the switch that follows then
        /// overrides it for many modules.
        /// </summary>
        private void OnNavigationToModule(NavigationToViewEnum view)
        {
            _isEnabledOpen = view != NavigationToViewEnum.FinishImport;
            RaiseAllEnabledByModuleChanged(view);
            ViewModuleChanged?.Invoke(view);
        }

        /// <summary>
        /// Every navigation first applies defaults: export, tools and share on, crop and full
        /// screen off. Each case then overrides some flags. For example, Crop sets the gate true,
        /// export false and crop true, and hides presets and adjusters through false callbacks.
        /// </summary>
        private void RaiseAllEnabledByModuleChanged(NavigationToViewEnum view)
        {
            _isEnabledExport = true;
            _isEnabledCrop = false;
            _isEnabledTools = true;
            _isEnabledShare = true;
            _isFullScreenEnabled = false;

            // A module with no case here keeps the defaults and the current _isAllButtonEnabled.
            switch (view)
            {
                case NavigationToViewEnum.None:
                    _isEnabledOpen = false;
                    _isEnabledExport = false;
                    _isEnabledTools = false;
                    _isEnabledShare = false;
                    break;
                case NavigationToViewEnum.Import:
                    _isEnabledOpen = true;
                    _isEnabledExport = false;
                    _isEnabledTools = false;
                    _isEnabledShare = false;
                    break;
                case NavigationToViewEnum.MetaData:
                case NavigationToViewEnum.FinishImport:
                    _isEnabledOpen = false;
                    _isEnabledExport = false;
                    _isEnabledTools = false;
                    _isEnabledShare = false;
                    break;
                case NavigationToViewEnum.StyleTemplates:
                    // These visibility callbacks run inside the switch, before any crop or
                    // can-execute notification.
                    PresetsVisibilityChangedAction?.Invoke(false);
                    AdjustersVisibilityChangedAction?.Invoke(false);
                    _isAllButtonEnabled = false;
                    _isEnabledOpen = false;
                    _isEnabledExport = false;
                    _isEnabledTools = false;
                    _isEnabledShare = false;
                    break;
                case NavigationToViewEnum.Magic:
                    // For Magic, Preview, Creative, People and Travel, presets and adjusters
                    // visibility follows the permissions rather than a fixed value.
                    PresetsVisibilityChangedAction?.Invoke(ApplicationHelper.Instance.IsEnabled(PermissionEnum.HidePresetsList));
                    AdjustersVisibilityChangedAction?.Invoke(ApplicationHelper.Instance.IsEnabled(PermissionEnum.ShowRightPanel));
                    _isFullScreenEnabled = true;
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledCrop = true;
                    break;
                case NavigationToViewEnum.Preview:
                    PresetsVisibilityChangedAction?.Invoke(ApplicationHelper.Instance.IsEnabled(PermissionEnum.HidePresetsList));
                    AdjustersVisibilityChangedAction?.Invoke(ApplicationHelper.Instance.IsEnabled(PermissionEnum.ShowRightPanel));
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledCrop = true;
                    break;
                case NavigationToViewEnum.Creative:
                    PresetsVisibilityChangedAction?.Invoke(ApplicationHelper.Instance.IsEnabled(PermissionEnum.HidePresetsList));
                    AdjustersVisibilityChangedAction?.Invoke(ApplicationHelper.Instance.IsEnabled(PermissionEnum.ShowRightPanel));
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledCrop = true;
                    break;
                case NavigationToViewEnum.People:
                    PresetsVisibilityChangedAction?.Invoke(ApplicationHelper.Instance.IsEnabled(PermissionEnum.HidePresetsList));
                    AdjustersVisibilityChangedAction?.Invoke(ApplicationHelper.Instance.IsEnabled(PermissionEnum.ShowRightPanel));
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledCrop = true;
                    break;
                case NavigationToViewEnum.Travel:
                    PresetsVisibilityChangedAction?.Invoke(ApplicationHelper.Instance.IsEnabled(PermissionEnum.HidePresetsList));
                    AdjustersVisibilityChangedAction?.Invoke(ApplicationHelper.Instance.IsEnabled(PermissionEnum.ShowRightPanel));
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledCrop = true;
                    break;
                // Portrait, FaceAi, Perfect, Sky and SkyReplacer leave the master gate alone, so
                // gated buttons keep the state from the previous module.
                case NavigationToViewEnum.Portrait:
                    _isEnabledOpen = true;
                    _isEnabledCrop = true;
                    break;
                case NavigationToViewEnum.FaceAi:
                    _isEnabledCrop = true;
                    _isEnabledOpen = true;
                    break;
                case NavigationToViewEnum.Perfect:
                    _isEnabledCrop = true;
                    _isEnabledOpen = true;
                    break;
                case NavigationToViewEnum.Sky:
                    _isEnabledOpen = true;
                    break;
                case NavigationToViewEnum.Crop:
                    PresetsVisibilityChangedAction?.Invoke(false);
                    AdjustersVisibilityChangedAction?.Invoke(false);
                    _isEnabledOpen = true;
                    _isAllButtonEnabled = true;
                    _isEnabledExport = false;
                    _isEnabledCrop = true;
                    break;
                case NavigationToViewEnum.SkyReplacer:
                    _isEnabledOpen = true;
                    _isEnabledCrop = true;
                    _isEnabledExport = false;
                    break;
            }

            // The &= can only turn crop off: in plugin mode crop stays on only if the module
            // allowed it and the plugin can crop.
            if (_pluginManager.IsPluginMode)
            {
                _isEnabledCrop &= _pluginManager.IsCanCrop();
            }

            // Raised after the switch so GetCropIsChecked sees the new module.
            CropIsCheckedChanged?.Invoke();

            // Raised last so listeners read the final flags.
            RaiseAllButtonsCanExecute();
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

        /// <summary>
        /// A ZoomEnabled event overwrites the zoom-in and zoom-out flags as well, which replaces
        /// earlier scale-limit values until the next scale events.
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

        private void OnLayersVisibilityChangedEvent(bool isVisible)
        {
            LayersVisibilityChanged?.Invoke(isVisible);
        }

        private void OnHistogramVisibilityChangedEvent(bool isVisible)
        {
            HistogramVisibilityChanged?.Invoke(isVisible);
        }

        /// <summary>
        /// Notifies every dependent callback after navigation: open first, then tools and share
        /// visibility, then the popup, zoom and compare checks, then crop, cancel, apply, presets,
        /// adjusters and history.
        /// </summary>
        private void RaiseAllButtonsCanExecute()
        {
            OnOpenEnabledInitializedEvent();

            OnRaiseToolsVisibilityChanged();

            OnRaiseShareVisibilityChanged();

            RaiseSharePopupCanExecute();

            RaiseImageZoomCanExecute();

            RaiseImageCompareCanExecute();

            RaiseImageQuickCompareCanExecute();

            RaiseZoomInCanExecute();

            RaiseZoomOutCanExecute();

            CropEnabledChanged?.Invoke();

            CancelEnabledChanged?.Invoke();

            ApplyEnabledChanged?.Invoke();

            PresetsEnabledChanged?.Invoke();

            AdjustersEnabledChanged?.Invoke();

            UndoCanExecuteAction?.Invoke();

            RedoCanExecuteAction?.Invoke();

            HistoryCanExecuteAction?.Invoke();

            ResetHistoryCanExecuteAction?.Invoke();
        }

        private void OnRaiseToolsVisibilityChanged()
        {
            ToolsVisibilityChanged?.Invoke(GetIsToolsCanExecute());
        }

        private void OnRaiseShareVisibilityChanged()
        {
            ShareVisibilityChanged?.Invoke(GetIsShareCanExecute());
        }

        private void OnRightPanelVisibilityChanged(bool isVisible)
        {
            RightPanelVisibilityAction?.Invoke(isVisible);
        }

        private void OnPresetsPanelVisibilityChanged(bool isVisible)
        {
            PresetsPanelVisibilityChangedAction?.Invoke(isVisible);
        }

        private void CropModeChanged()
        {
            RaiseSharePopupCanExecute();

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
            RaiseSharePopupCanExecute();

            RaiseImageZoomCanExecute();

            RaiseImageCompareCanExecute();

            RaiseImageQuickCompareCanExecute();

            RaiseZoomInCanExecute();

            RaiseZoomOutCanExecute();
        }

        /// <summary>
        /// Only zoom-out is re-raised. The master gate and zoom flag are still applied when
        /// listeners query.
        /// </summary>
        private void OnIsCanReduceScaleChanged(bool isCanReduce)
        {
            _isEnableZoomOut = isCanReduce;
            RaiseZoomOutCanExecute();
        }

        /// <summary>
        /// Only zoom-in is re-raised; its command still needs GetIsZoomCanExecute to be true.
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
        #endregion

        #region Raise CanExecute methods

        /// <summary>
        /// These raise methods pass no value, so listeners read the current state from the matching
        /// Get... methods.
        /// </summary>
        private void RaiseSharePopupCanExecute()
        {
            SharePopupCanExecuteAction?.Invoke();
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
        #endregion
    }
}
