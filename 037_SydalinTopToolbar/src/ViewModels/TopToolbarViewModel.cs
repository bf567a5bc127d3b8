/*
 * Backs a top toolbar view with bindable state and Prism DelegateCommands for open, share, zoom,
 * compare, quick compare, history, panels, purchase and plugin apply or cancel. Init builds the
 * helper models and wires them to this class. TopToolbarModel performs actions and reports zoom,
 * compare, export and trial changes back through delegate properties. TopToolbarEnabledModel makes
 * the enable and visibility decisions and calls back so commands can re-query CanExecute. The
 * shared command mediator is pointed at this instance for compare toggles and panel CanExecute
 * checks. Image compare and quick compare share state: turning quick compare on saves and clears
 * image compare, and turning it off restores it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Common.MVVM.Helper;
using Common.Plugin;
using Common.UI.Interfaces;
using Common.UI.ViewModels;
using Common.UserControls.Controls.History.Models;
using Common.UserControls.Controls.History.ViewModel;
using Sydalin.Core.Containers;
using Sydalin.TopToolbar.Models;
using Prism.Commands;
using Prism.Events;

namespace Sydalin.TopToolbar.ViewModels
{
    public class TopToolbarViewModel : ObservableItem
    {
        /// <summary>
        /// Performs toolbar actions and reports changes back through the delegate properties
        /// assigned in Init.
        /// </summary>
        private TopToolbarModel _topToolbarModel;
        /// <summary>
        /// Source of every enable and visibility answer; it invokes the Raise and On methods wired
        /// in Init whenever those answers change.
        /// </summary>
        private TopToolbarEnabledModel _topToolbarEnableModel;
        private HistoryStepsModel _historyStepsModel;
        private HistoryStepsViewModel _historyStepsViewModel;
        private ShareViewModel _shareViewModel;
        private OpenActionViewModel _openActionViewModel;
        private IZoomMenuViewModel _zoomMenuViewModel;

        private bool _isImageCompare;
        private bool _isQuickCompare;
        /// <summary>
        /// Holds the value IsImageCompare had when quick compare was turned on, and is written back
        /// when quick compare turns off.
        /// </summary>
        private bool _imageCompareStateBeforeQuickCompare;
        private bool _isShareChecked;
        private bool _isToolsEnabled;
        private bool _presetsIsChecked;
        private bool _presetsIsVisible;
        private bool _adjustersIsIsVisible;
        private bool _adjustersIsChecked;
        private bool _cropIsChecked;
        private bool _isPluginMode;
        private bool _isZoomMenuEnabled;
        private bool _applyCancelButtonsVisible;
        private bool _isPurchaseVisible;

        /// <summary>
        /// Concrete zoom menu used for event wiring and scale updates; ZoomMenuViewModel holds the
        /// same object for the zoom commands.
        /// </summary>
        private ZoomMenuValuesViewModel _zoomMenuValuesViewModel;
        private ZoomModeEnum _zoomMode;

        private DelegateCommand _purchaseCommand;
        private DelegateCommand _zoomCommand;
        private DelegateCommand<ZoomModeEnum?> _zoomModeCommand;
        private DelegateCommand<bool?> _compareCommand;
        private DelegateCommand<bool?> _quickCompareCommand;
        private DelegateCommand _shareCommand;
        private DelegateCommand _zoomOutCommand;
        private DelegateCommand _zoomInCommand;
        private DelegateCommand _batchCommand;
        private DelegateCommand _undoCommand;
        private DelegateCommand _redoCommand;
        private DelegateCommand _historyCommand;
        private DelegateCommand _presetsCommand;
        private DelegateCommand _adjustersCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _applyCommand;
        private DelegateCommand _openButtonCommand;
        /// <summary>
        /// Shared mediator; Init points its compare, quick compare and panel CanExecute hooks at
        /// this instance.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;
        private IEventAggregator _eventAggregator;

        #region Public properties
        /// <summary>
        /// Permission checks are read from ApplicationHelper on every get and raise no
        /// PropertyChanged, so this class never announces a changed permission.
        /// </summary>
        public bool IsToolsBesidesCropEnabled
        {
            get { return ApplicationHelper.Instance.IsEnabled(PermissionEnum.ToolsBesidesCrop); }    
        }
        
        /// <summary>
        /// Also decides whether OpenButtonCommand actually opens a file.
        /// </summary>
        public bool IsBatchProcessingEnabled
        {
            get { return ApplicationHelper.Instance.IsEnabled(PermissionEnum.BatchProcessing); }
        }

        /// <summary>
        /// The settable properties below raise PropertyChanged only when the new value differs,
        /// except ApplyCancelButtonsVisible, which raises on every set.
        /// </summary>
        public bool IsZoomMenuEnabled
        {
            get { return _isZoomMenuEnabled; }
            set
            {
                if (_isZoomMenuEnabled != value)
                {
                    _isZoomMenuEnabled = value;
                    RaisePropertyChanged(nameof(IsZoomMenuEnabled));
                }
            }
        }

        public IZoomMenuViewModel ZoomMenuViewModel
        {
            get { return _zoomMenuViewModel; }
            set
            {
                if (_zoomMenuViewModel != value)
                {
                    _zoomMenuViewModel = value;
                    RaisePropertyChanged(nameof(ZoomMenuViewModel));
                }
            }
        }

        public ShareViewModel ShareViewModel
        {
            get { return _shareViewModel; }
            set
            {
                if (_shareViewModel != value)
                {
                    _shareViewModel = value;
                    RaisePropertyChanged(nameof(ShareViewModel));
                }
            }
        }

        public OpenActionViewModel OpenActionViewModel
        {
            get { return _openActionViewModel; }
            set
            {
                if (_openActionViewModel != value)
                {
                    _openActionViewModel = value;
                    RaisePropertyChanged(nameof(OpenActionViewModel));
                }
            }
        }

        public bool IsShareChecked
        {
            get { return _isShareChecked; }
            set
            {
                if (_isShareChecked != value)
                {
                    _isShareChecked = value;
                    RaisePropertyChanged(nameof(IsShareChecked));
                }
            }
        }

        public HistoryStepsViewModel HistoryStepsViewModel
        {
            get { return _historyStepsViewModel; }
            set
            {
                if (_historyStepsViewModel != value)
                {
                    _historyStepsViewModel = value;
                    RaisePropertyChanged(nameof(HistoryStepsViewModel));
                }
            }
        }

        public ZoomModeEnum ZoomMode
        {
            get { return _zoomMode; }
            set
            {
                if (_zoomMode != value)
                {
                    _zoomMode = value;
                    RaisePropertyChanged(nameof(ZoomMode));
                }
            }
        }

        public bool IsImageCompare
        {
            get { return _isImageCompare; }
            set
            {
                if (_isImageCompare != value)
                {
                    _isImageCompare = value;
                    RaisePropertyChanged(nameof(IsImageCompare));
                }
            }
        }

        public bool IsQuickCompare
        {
            get { return _isQuickCompare; }
            set
            {
                if (_isQuickCompare != value)
                {
                    _isQuickCompare = value;
                    RaisePropertyChanged(nameof(IsQuickCompare));
                }
            }
        }

        public bool PresetsIsChecked
        {
            get { return _presetsIsChecked; }
            set
            {
                if (_presetsIsChecked != value)
                {
                    _presetsIsChecked = value;
                    RaisePropertyChanged(nameof(PresetsIsChecked));
                }
            }
        }

        public bool PresetsIsVisible
        {
            get { return _presetsIsVisible; }
            set
            {
                if (_presetsIsVisible != value)
                {
                    _presetsIsVisible = value;
                    RaisePropertyChanged(nameof(PresetsIsVisible));
                }
            }
        }

        public bool AdjustersIsIsVisible
        {
            get { return _adjustersIsIsVisible; }
            set
            {
                if (_adjustersIsIsVisible != value)
                {
                    _adjustersIsIsVisible = value;
                    RaisePropertyChanged(nameof(AdjustersIsIsVisible));
                }
            }
        }

        public bool AdjustersIsChecked
        {
            get { return _adjustersIsChecked; }
            set
            {
                if (_adjustersIsChecked != value)
                {
                    _adjustersIsChecked = value;
                    RaisePropertyChanged(nameof(AdjustersIsChecked));
                }
            }
        }

        public bool CropIsChecked
        {
            get { return _cropIsChecked; }
            set
            {
                if (_cropIsChecked != value)
                {
                    _cropIsChecked = value;
                    RaisePropertyChanged(nameof(CropIsChecked));
                }
            }
        }

        public bool IsPluginMode
        {
            get { return _isPluginMode; }
            set
            {
                if (_isPluginMode != value)
                {
                    _isPluginMode = value;
                    RaisePropertyChanged(nameof(IsPluginMode));
                }
            }
        }

        public bool IsToolsEnabled
        {
            get { return _isToolsEnabled; }
            set
            {
                if (_isToolsEnabled != value)
                {
                    _isToolsEnabled = value;
                    RaisePropertyChanged(nameof(IsToolsEnabled));
                }
            }
        }

        /// <summary>
        /// Follows the History permission and is re-read on each get.
        /// </summary>
        public bool IsHistoryVisible
        {
            get {
                return ApplicationHelper.Instance.IsEnabled(PermissionEnum.History);
            }
        }

        /// <summary>
        /// Set only in Init, to false, and in OnTrialChanged.
        /// </summary>
        public bool IsPurchaseVisible
        {
            get
            {
                return _isPurchaseVisible;
            }

            private set
            {
                if (_isPurchaseVisible != value)
                {
                    _isPurchaseVisible = value;
                    RaisePropertyChanged(nameof(IsPurchaseVisible));
                }
            }
        }

        /// <summary>
        /// This properties needs to control cancel and apply buttons visible (only in plugin mode)
        /// </summary>
        public bool ApplyCancelButtonsVisible
        {
            get
            {
                return _applyCancelButtonsVisible;
            }

            // There is no equality check, so each assignment from CheckApplyCancelButtonsAvailable
            // raises PropertyChanged even when the value is unchanged.
            set
            {
                _applyCancelButtonsVisible = value;
                RaisePropertyChanged(nameof(ApplyCancelButtonsVisible));
            }
        }

        #endregion //Public properties

        #region Constructor

        /// <summary>
        /// All wiring happens in Init; the lazily built commands that reference the history models
        /// must not be read before Init has created those models.
        /// </summary>
        public TopToolbarViewModel(SydalinContainer container)
        {
            Init(container);
        }

        #endregion // Constructor

        #region Public commands
        /// <summary>
        /// Each command is created on first read and then cached in its field; Init reads several
        /// of them early to hand their RaiseCanExecuteChanged to the enable model.
        /// </summary>
        public DelegateCommand ShareCommand
        {
            get
            {
                return _shareCommand ?? (_shareCommand =
                           new DelegateCommand(ShareCommandExecute, ShareCommandCanExecute));
            }
        }

        public DelegateCommand PurchaseCommand
        {
            get { return _purchaseCommand ?? (_purchaseCommand = new DelegateCommand(PurchaseCommandExecute)); }
        }


        /// <summary>
        /// Generic commands take their value from the command parameter: ZoomMode and Compare throw
        /// on null, while QuickCompare treats null as off.
        /// </summary>
        public DelegateCommand<ZoomModeEnum?> ZoomModeCommand
        {
            get
            {
                return _zoomModeCommand ?? (_zoomModeCommand =
                           new DelegateCommand<ZoomModeEnum?>(ZoomModeCommandExecute, ZoomModeCommandCanExecute));
            }
        }

        public DelegateCommand<bool?> CompareCommand
        {
            get
            {
                return _compareCommand ?? (_compareCommand =
                           new DelegateCommand<bool?>(CompareCommandExecute, CompareCommandCanExecute));
            }
        }

        public DelegateCommand<bool?> QuickCompareCommand
        {
            get
            {
                return _quickCompareCommand ?? (_quickCompareCommand =
                           new DelegateCommand<bool?>(QuickCompareCommandExecute, QuickCompareCommandCanExecute));
            }
        }

        public DelegateCommand BatchCommand
        {
            get
            {
                return _batchCommand ?? (_batchCommand = new DelegateCommand(BatchCommandExecute));
            }
        }

        public DelegateCommand ZoomCommand
        {
            get
            {
                return _zoomCommand ?? (_zoomCommand =
                           new DelegateCommand(ZoomCommandExecute, ZoomCommandCanExecute));
            }
        }

        public DelegateCommand ZoomOutCommand
        {
            get
            {
                return _zoomOutCommand ?? (_zoomOutCommand =
                           new DelegateCommand(ZoomOutCommandExecute, ZoomOutCommandCanExecute));
            }
        }

        public DelegateCommand ZoomInCommand
        {
            get
            {
                return _zoomInCommand ?? (_zoomInCommand =
                           new DelegateCommand(ZoomInCommandExecute, ZoomInCommandCanExecute));
            }
        }

        /// <summary>
        /// The delegates bind to whichever _historyStepsModel instance exists at first read, so
        /// that read must follow its creation in Init, and replacing the field later would not
        /// rebind the command.
        /// </summary>
        public DelegateCommand RedoCommand
        {
            get
            {
                return _redoCommand ?? (_redoCommand = new DelegateCommand(_historyStepsModel.RedoExecute,
                           _historyStepsModel.RedoCanExecute));
            }
        }

        public DelegateCommand UndoCommand
        {
            get
            {
                return _undoCommand ?? (_undoCommand = new DelegateCommand(_historyStepsModel.UndoExecute,
                           _historyStepsModel.UndoCanExecute));
            }
        }

        /// <summary>
        /// CanExecute comes from the history view model created in Init, not from the enable model.
        /// </summary>
        public DelegateCommand HistoryCommand
        {
            get
            {
                return _historyCommand ??
                       (_historyCommand = new DelegateCommand(HistoryCommandExecute,
                           _historyStepsViewModel.HistoryCommandCanExecute));
            }
        }

        public DelegateCommand PresetsCommand
        {
            get
            {
                return _presetsCommand ?? (_presetsCommand =
                           new DelegateCommand(PresetsCommandExecute, PresetsCommandCanExecute));
            }
        }

        public DelegateCommand AdjustersCommand
        {
            get
            {
                return _adjustersCommand ?? (_adjustersCommand =
                           new DelegateCommand(AdjustersCommandExecute, AdjustersCommandCanExecute));
            }
        }

        public DelegateCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelCommandExecute, CancelCommandCanExecute));
            }
        }

        public DelegateCommand ApplyCommand
        {
            get
            {
                return _applyCommand ?? (_applyCommand = new DelegateCommand(ApplyCommandExecute, ApplyCommandCanExecute));
            }
        }

        public DelegateCommand OpenButtonCommand
        {
            get
            {
                return _openButtonCommand ?? (_openButtonCommand = new DelegateCommand(OpenButtonCommandExecute, OpenButtonCommandCanExecute));
            }
        }

        /// <summary>
        /// When the batch processing permission is on, this does nothing; the open command runs
        /// only when it is off.
        /// </summary>
        private void OpenButtonCommandExecute()
        {
            if (!IsBatchProcessingEnabled)
            {
                OpenActionViewModel.OpenCommand.Execute();
            }
        }

        /// <summary>
        /// Example: with batch processing permitted and only the batch command runnable, the button
        /// is enabled yet Execute skips the open command.
        /// </summary>
        private bool OpenButtonCommandCanExecute()
        {
            return OpenActionViewModel.OpenCommand.CanExecute() || OpenActionViewModel.BatchCommand.CanExecute();
        }
        #endregion // Public commands
        
        /// <summary>
        /// Order matters: the history model and view model must exist before UndoCommand,
        /// RedoCommand, HistoryCommand and ResetHistoryCommand are read below, and the zoom menu
        /// must exist before InitToolbar.
        /// </summary>
        private void Init(SydalinContainer container)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            // Set before any compare callback is wired, so the compare toggle starts off.
            IsImageCompare = false;
            _topToolbarEnableModel = new TopToolbarEnabledModel();
            _topToolbarModel = new TopToolbarModel(container);
            _historyStepsModel = new HistoryStepsModel();
            HistoryStepsViewModel = new HistoryStepsViewModel(_historyStepsModel);
            // Assigned to the field directly, so unlike HistoryStepsViewModel no PropertyChanged
            // is raised for ShareViewModel or OpenActionViewModel.
            _shareViewModel = new ShareViewModel(_topToolbarEnableModel);
            _openActionViewModel = new OpenActionViewModel();
            // Initial zoom menu state; later updates arrive through RaiseZoomCanExecute.
            IsZoomMenuEnabled = _topToolbarEnableModel.GetIsZoomCanExecute();
            // The model reports back by invoking these delegates, one for each kind of change, and
            // each assignment replaces any earlier handler rather than adding to it.
            _topToolbarModel.PopupShareClosed = PopupShareClosed;
            _topToolbarModel.CompareIsStateChanged = CompareIsStateChanged;
            _topToolbarModel.ZoomModeChanged = ZoomModeChanged;
            _topToolbarModel.ZoomScaleChanged = ZoomScaleChanged;
            _topToolbarModel.FitToScreenScaleChanged = FitToScreenScaleChanged;
            _topToolbarModel.ImageCompareTrigger = ImageCompareTrigger;
            _topToolbarModel.QuickCompareIsChanging = QuickCompareIsChanging;
            _topToolbarModel.ExportFinished = OnExportFinished;
            _topToolbarModel.TrialChanged = OnTrialChanged;
            // UpdateCompareState reuses OnCompare, so a request from the model toggles compare the
            // same way the mediator's Compare command does.
            _topToolbarModel.UpdateCompareState = OnCompare;

            // Purchase stays hidden until the model calls TrialChanged.
            IsPurchaseVisible = false;

            // Both history events only refresh the History, Undo and Redo commands; their
            // arguments are ignored.
            _historyStepsModel.HistoryStepsListChanged += HistoryStepsListChanged;
            _historyStepsModel.HistoryCurrentStepChanged += HistoryCurrentStepChanged;

            _topToolbarEnableModel.ViewModuleChanged += OnModuleChanged;
            // Each enable-model callback receives a method that re-queries CanExecute, and reading
            // these command properties here is what creates the commands.
            _topToolbarEnableModel.OpenCanExecuteAction = OpenButtonCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.SharePopupCanExecuteAction = RaiseShareCanExecute;
            _topToolbarEnableModel.ZoomCanExecuteAction = RaiseZoomCanExecute;
            _topToolbarEnableModel.ZoomInCanExecuteAction = RaiseZoomInCanExecute;
            _topToolbarEnableModel.ZoomOutCanExecuteAction = RaiseZoomOutCanExecute;
            _topToolbarEnableModel.ImageCompareCanExecuteAction = RaiseImageCompareCanExecute;
            _topToolbarEnableModel.ImageQuickCompareCanExecuteAction = RaiseImageQuickCompareCanExecute;
            _topToolbarEnableModel.RightPanelVisibilityAction = OnRightPanelVisibilityChanged;
            _topToolbarEnableModel.PresetsPanelVisibilityChangedAction = OnPresetsPanelVisibilityChanged;
            _topToolbarEnableModel.PresetsVisibilityChangedAction = OnPresetsVisibilityChanged;
            _topToolbarEnableModel.AdjustersVisibilityChangedAction = OnAdjustersVisibilityChanged;
            _topToolbarEnableModel.UndoCanExecuteAction = UndoCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.RedoCanExecuteAction = RedoCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.HistoryCanExecuteAction = HistoryCommand.RaiseCanExecuteChanged;
            // ResetHistoryCommand belongs to the history view model, so this relies on
            // HistoryStepsViewModel having been set above.
            _topToolbarEnableModel.ResetHistoryCanExecuteAction = _historyStepsViewModel.ResetHistoryCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.CropIsCheckedChanged = OnCropIsCheckedChanged;
            _topToolbarEnableModel.CancelEnabledChanged = CancelCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.ApplyEnabledChanged = ApplyCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.PresetsEnabledChanged = PresetsCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.AdjustersEnabledChanged = AdjustersCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.ToolsVisibilityChanged = OnToolsVisibilityChanged;
            _zoomMenuValuesViewModel = new ZoomMenuValuesViewModel();
            // Zoom menu actions go straight to the toolbar model, and the menu's values come back
            // through ZoomScaleChanged and FitToScreenScaleChanged.
            _zoomMenuValuesViewModel.Zoom += _topToolbarModel.ZoomValueChange;
            _zoomMenuValuesViewModel.ZoomIn += _topToolbarModel.ZoomIn;
            _zoomMenuValuesViewModel.ZoomOut += _topToolbarModel.ZoomOut;
            ZoomMenuViewModel = _zoomMenuValuesViewModel;
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // The mediator's Compare and QuickCompare commands toggle the current state, so other
            // callers can flip them without knowing it.
            _mediatorContainer.ContentCommands.Compare.ActionExecute = OnCompare;
            _mediatorContainer.ContentCommands.QuickCompare.ActionExecute = OnQuickCompare;
            // Whole-panel visibility may change only when both the presets and adjusters panels
            // may; for example, presets allowed but adjusters not gives false.
            _mediatorContainer.PanelsVisibilityCommands.PanelsVisibilityChange.FunctionCanExecute = () => PresetsCommandCanExecute() && AdjustersCommandCanExecute();
            _mediatorContainer.PanelsVisibilityCommands.RightPanelVisibilityChange.FunctionCanExecute = AdjustersCommandCanExecute;
            _mediatorContainer.PanelsVisibilityCommands.PresetsPanelVisibilityChange.FunctionCanExecute = PresetsCommandCanExecute;
            // Read once here; IsPluginMode then decides whether a finished export closes the app
            // and whether Apply and Cancel are shown.
            IsPluginMode = PluginHelper.Instance.IsPluginMode;

            // The starting zoom goes out once the callbacks and the zoom menu exist.
            _topToolbarModel.InitToolbar();
        }

        /// <summary>
        /// Asks the model for the opposite of the current compare state; IsImageCompare itself is
        /// not changed here.
        /// </summary>
        private void OnCompare()
        {
            CompareCommandExecute(!IsImageCompare);
        }

        private void OnQuickCompare()
        {
            QuickCompareCommandExecute(!IsQuickCompare);
        }

        /// <summary>
        /// Purchase is shown only during a trial and never for the build where both IsSydalin and
        /// IsExpress are true.
        /// </summary>
        private void OnTrialChanged()
        {
            bool isSydalinLight = ApplicationHelper.Instance.IsSydalin && ApplicationHelper.Instance.IsExpress;
            IsPurchaseVisible = _topToolbarModel.IsTrial && !isSydalinLight;
        }

        /// <summary>
        /// Apply calls ExportToPlugin; in plugin mode, once the model reports that the export
        /// finished, the application shuts down.
        /// </summary>
        private void OnExportFinished()
        {
            if (IsPluginMode)
            {
                CloseApplication();
            }
        }

        /// <summary>
        /// Crop state is pulled from the enable model rather than passed in, so the callback takes
        /// no argument.
        /// </summary>
        private void OnCropIsCheckedChanged()
        {
            bool isCropChecked = _topToolbarEnableModel.GetCropIsChecked();
            CropIsChecked = isCropChecked;
        }

        private void OnPresetsVisibilityChanged(bool isVisible)
        {
            PresetsIsVisible = isVisible;
        }

        private void OnAdjustersVisibilityChanged(bool isVisible)
        {
            AdjustersIsIsVisible = isVisible;
        }

        /// <summary>
        /// The adjusters command toggles the right panel, so the right panel's visibility is
        /// mirrored into AdjustersIsChecked.
        /// </summary>
        private void OnRightPanelVisibilityChanged(bool isVisible)
        {
            AdjustersIsChecked = isVisible;
        }

        private void OnPresetsPanelVisibilityChanged(bool isVisible)
        {
            PresetsIsChecked = isVisible;
        }

        private void OnToolsVisibilityChanged(bool isEnabled)
        {
            IsToolsEnabled = isEnabled;
        }
        
        /// <summary>
        /// Each view change decides again whether the plugin Apply and Cancel buttons are shown.
        /// </summary>
        private void OnModuleChanged(NavigationToViewEnum navigationToViewEnum)
        {
            CheckApplyCancelButtonsAvailable(navigationToViewEnum);
        }

        private void RaiseShareCanExecute()
        {
            ShareCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The zoom menu's enabled flag is a property, not a command, so it is re-read here
        /// alongside ZoomCommand.
        /// </summary>
        private void RaiseZoomCanExecute()
        {
            ZoomCommand.RaiseCanExecuteChanged();
            IsZoomMenuEnabled = _topToolbarEnableModel.GetIsZoomCanExecute();
        }

        private void RaiseZoomInCanExecute()
        {
            ZoomInCommand.RaiseCanExecuteChanged();
        }

        private void RaiseZoomOutCanExecute()
        {
            ZoomOutCommand.RaiseCanExecuteChanged();
        }

        private void RaiseImageCompareCanExecute()
        {
            CompareCommand.RaiseCanExecuteChanged();
        }

        private void RaiseImageQuickCompareCanExecute()
        {
            QuickCompareCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A null parameter is rejected with an exception; any other value goes to the model
        /// unchanged.
        /// </summary>
        private void ZoomModeCommandExecute(ZoomModeEnum? zoomMode)
        {
            if (!zoomMode.HasValue)
            {
                throw new Exception("zoomMode is null");
            }
            _topToolbarModel.ZoomModeExecute(zoomMode.Value);
        }

        /// <summary>
        /// Unlike quick compare, a null parameter throws here, and only the model is told;
        /// IsImageCompare is not set in this method.
        /// </summary>
        private void CompareCommandExecute(bool? isVisible)
        {
            if (!isVisible.HasValue)
            {
                throw new Exception("isVisible is null");
            }
            _topToolbarModel.ImageCompareExecute(isVisible.Value);
        }

        /// <summary>
        /// A null parameter is treated as turning quick compare off.
        /// </summary>
        private void QuickCompareCommandExecute(bool? isVisible)
        {
            if (!isVisible.HasValue)
            {
                ImageQuickCompare(false);
                return;
            }

            ImageQuickCompare(isVisible.GetValueOrDefault());
        }

        /// <summary>
        /// Changes that start in the model take the same path as the command, so compare state is
        /// saved and restored either way.
        /// </summary>
        private void QuickCompareIsChanging(bool isVisible)
        {
            ImageQuickCompare(isVisible);
        }

        /// <summary>
        /// Returns early only when quick compare is already on and on is requested again. For
        /// example, on followed by on returns at once, while off followed by off still runs,
        /// restoring IsImageCompare from the saved value and sending false to the model.
        /// </summary>
        private void ImageQuickCompare(bool isVisible)
        {
            if (IsQuickCompare && IsQuickCompare == isVisible)
            {
                return;
            }
            // The flag and the compare state change before the model is told.
            IsQuickCompare = isVisible;
            SetImageCompareWhenQuickCompareChanged(isVisible);
            _topToolbarModel.ImageQuickCompareExecute(isVisible);
        }

        private void HistoryCurrentStepChanged(string id)
        {
            RaiseCanExecuteHistoryCommand();
        }

        private void HistoryStepsListChanged(IEnumerable<IHistoryStepInfo> list)
        {
            RaiseCanExecuteHistoryCommand();
        }

        /// <summary>
        /// Example: with IsImageCompare true, turning quick compare on saves true and sets it
        /// false, and turning quick compare off sets it back to true. Only the property changes
        /// here; no compare state is sent to the model.
        /// </summary>
        private void SetImageCompareWhenQuickCompareChanged(bool isVisible)
        {
            if (isVisible)
            {
                _imageCompareStateBeforeQuickCompare = IsImageCompare;
                IsImageCompare = false;
            }
            else
            {
                IsImageCompare = _imageCompareStateBeforeQuickCompare;
            }
        }

        /// <summary>
        /// Flips the property first and then sends the new value, so the property and the model
        /// agree afterwards.
        /// </summary>
        private void ImageCompareTrigger()
        {
            IsImageCompare = !IsImageCompare;
            _topToolbarModel.ImageCompareExecute(IsImageCompare);
        }

        /// <summary>
        /// Acts only on a real difference, so repeated reports of the same state are not resent to
        /// the model. For example, a stored false and a reported true sets true and sends true.
        /// </summary>
        private void CompareIsStateChanged(bool isCompare)
        {
            if (IsImageCompare != isCompare)
            {
                IsImageCompare = isCompare;
                _topToolbarModel.ImageCompareExecute(isCompare);
            }
        }

        /// <summary>
        /// Keeps the share toggle in step with the popup: a closed popup leaves the toggle
        /// unchecked.
        /// </summary>
        private void PopupShareClosed()
        {
            if (IsShareChecked)
            {
                IsShareChecked = false;
            }
        }

        /// <summary>
        /// Shutdown runs through the dispatcher's Invoke, so it happens on the UI thread even when
        /// called from another thread, and the caller waits until it completes.
        /// </summary>
        private void CloseApplication()
        {
            var mainWindow = Application.Current.Dispatcher;
            mainWindow.Invoke(new Action(() =>
            {
                Application.Current.Shutdown();
            }));
        }

        /// <summary>
        /// Sends the toggle's current value, so the popup opens or closes to match IsShareChecked.
        /// </summary>
        private void ShareCommandExecute()
        {
            _topToolbarModel.ShowPopup(IsShareChecked);
        }

        private void ZoomModeChanged(ZoomModeEnum zoomMode)
        {
            ZoomMode = zoomMode;
        }

        /// <summary>
        /// Scale values from the model are forwarded to the same zoom menu object whose Zoom,
        /// ZoomIn and ZoomOut events Init wired to the model.
        /// </summary>
        private void ZoomScaleChanged(double value)
        {
            _zoomMenuValuesViewModel.ZoomScaleChanged(value);
        }

        private void FitToScreenScaleChanged(double value)
        {
            _zoomMenuValuesViewModel.SetFitToScreenValue(value);
        }

        private void BatchCommandExecute()
        {
        }
        
        /// <summary>
        /// Zoom commands go through the ZoomMenuViewModel property, which Init sets to the same
        /// zoom menu values object.
        /// </summary>
        private void ZoomCommandExecute()
        {
            ZoomMenuViewModel.ZoomCommandExecute();
        }

        private void ZoomOutCommandExecute()
        {
            ZoomMenuViewModel.ZoomOutCommandExecute();
        }

        private void ZoomInCommandExecute()
        {
            ZoomMenuViewModel.ZoomInCommandExecute();
        }

        private void HistoryCommandExecute()
        {
        }

        /// <summary>
        /// Undo, redo and history availability are refreshed together on any step or list change.
        /// </summary>
        private void RaiseCanExecuteHistoryCommand()
        {
            HistoryCommand.RaiseCanExecuteChanged();
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Panel toggles go through the mediator, whose CanExecute functions Init points back at
        /// PresetsCommandCanExecute and AdjustersCommandCanExecute.
        /// </summary>
        private void PresetsCommandExecute()
        {
            _mediatorContainer.PanelsVisibilityCommands.PresetsPanelVisibilityChange.Execute();
        }

        private void AdjustersCommandExecute()
        {
            _mediatorContainer.PanelsVisibilityCommands.RightPanelVisibilityChange.Execute();
        }

        /// <summary>
        /// Cancel closes the application without exporting.
        /// </summary>
        private void CancelCommandExecute()
        {
            CloseApplication();
        }

        /// <summary>
        /// Apply only starts the export; closing happens later in OnExportFinished, and only in
        /// plugin mode.
        /// </summary>
        private void ApplyCommandExecute()
        {
            _topToolbarModel.ExportToPlugin();
        }
        
        private bool PresetsCommandCanExecute()
        {
            return _topToolbarEnableModel.GetPresetsCommandCanExecute();
        }

        private bool AdjustersCommandCanExecute()
        {
            return _topToolbarEnableModel.GetAdjustersCommandCanExecute();
        }

        private void PurchaseCommandExecute()
        {
            _topToolbarModel.Purchase();
        }

        #region CanExecute
        /// <summary>
        /// Share, cancel and apply availability are decided entirely by the enable model; these
        /// methods only forward its answer.
        /// </summary>
        private bool ShareCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsSharePopupCanExecute();
        }

        /// <summary>
        /// The zoom mode parameter is ignored, so every mode shares the general zoom check.
        /// </summary>
        private bool ZoomModeCommandCanExecute(ZoomModeEnum? zoomMode)
        {
            return _topToolbarEnableModel.GetIsZoomCanExecute();
        }

        private bool ZoomCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsZoomCanExecute();
        }

        /// <summary>
        /// Zooming out needs both the general zoom check and the zoom-out check, and either one
        /// being false disables it.
        /// </summary>
        private bool ZoomOutCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsZoomCanExecute() &&
                   _topToolbarEnableModel.GetIsZoomOutCanExecute();
        }

        private bool ZoomInCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsZoomCanExecute() &&
                   _topToolbarEnableModel.GetIsZoomInCanExecute();
        }

        /// <summary>
        /// The parameter is ignored; only the enable model decides.
        /// </summary>
        private bool CompareCommandCanExecute(bool? isCompare)
        {
            return _topToolbarEnableModel.GetIsImageCompareCanExecute();
        }

        private bool QuickCompareCommandCanExecute(bool? isQuickCompare)
        {
            return _topToolbarEnableModel.GetIsImageQuickCompareCanExecute();
        }

        private bool CancelCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsCancelCommandCanExecute();
        }

        private bool ApplyCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsApplyCommandCanExecute();
        }

        /// <summary>
        /// Example: in plugin mode, navigating to Crop hides the buttons and any view not listed
        /// shows them; outside plugin mode they stay hidden for every view.
        /// </summary>
        private void CheckApplyCancelButtonsAvailable(NavigationToViewEnum navigationToViewEnum)
        {
            switch (navigationToViewEnum)
            {
                case NavigationToViewEnum.LocalFolder:
                case NavigationToViewEnum.Lightroom:
                case NavigationToViewEnum.Aperture:
                case NavigationToViewEnum.PhotoBooth:
                case NavigationToViewEnum.Light:
                case NavigationToViewEnum.Color:
                case NavigationToViewEnum.Detail:
                case NavigationToViewEnum.Viewpoint:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.Export:
                case NavigationToViewEnum.ImageQuality:
                case NavigationToViewEnum.ChooseDisk:
                case NavigationToViewEnum.ColorTemper:
                    ApplyCancelButtonsVisible = false;
                    break;
                default:
                    ApplyCancelButtonsVisible = IsPluginMode;
                    break;
            }
        }
        #endregion // CanExecute
    }
}
