/*
 * Backs the top toolbar with bindable state and commands. It turns notifications from a
 * TopToolbarEnabledModel into visibility, enabled and checked flags for the buttons, and passes
 * zoom, compare, share and export requests down to a TopToolbarModel or the current zoom menu view
 * model. Init wires everything in one pass: it builds both models, hooks their callbacks and
 * events to private handlers, and registers methods on the shared command mediator so other parts
 * of the app can trigger zoom and compare. It also subscribes to app-wide Prism events for trial,
 * selection and document lifetime. A trial flag set during construction masks several enabled
 * properties until a TrialChanged event clears it, and the previously active module is kept so
 * module transitions can be told apart.
 */
using System;
using System.Collections.ObjectModel;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using static Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Licensing.Models;
using Common.MVVM;
using Common.Plugin;
using Common.Settings;
using Common.UI.Interfaces;
using Common.UI.ViewModels;
using Sydalin.Core.Containers;
using Sydalin.DAM.Core;
using Sydalin.DAM.Core.Containers;
using static Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Documents;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.TopToolBar.Models;
using Prism.Commands;
using Prism.Events;

namespace Sydalin.DAM.TopToolBar.ViewModels
{
    public class TopToolbarViewModel : ObservableItem
    {
        #region Private fields

        /// <summary>
        /// Receives zoom, compare, share and export actions, and reports back through the delegate
        /// properties that Init assigns to handlers of this class.
        /// </summary>
        private TopToolbarModel _topToolbarModel;
        /// <summary>
        /// Supplies enabled and visible notifications and the CanExecute answers. It must be
        /// assigned before PresetsCommand or ShareCommand is first read, because both bind methods
        /// of this instance.
        /// </summary>
        private TopToolbarEnabledModel _topToolbarEnableModel;

        private bool _presetsIsChecked;
        private bool _presetsIsVisible;
        private bool _quickPeviewIsVisible;
        private bool _imageCompareIsVisible;
        private bool _panelsViewButtonIsVisible;
        private bool _toolsButtonIsVisible;
        private bool _toolsButtonIsEnabled;
        private bool _userAttributesPanelIsVisible;
        private bool _isCatalogNavigationEnabled = false;
        private bool _isRightPanelModeButtonsEnabled;
        private bool _isShareChecked;
        private bool _isQuickCompare;
        private bool _isImageCompare;
        /// <summary>
        /// Value of IsImageCompare saved when quick compare turns on and restored when it turns
        /// off, so quick compare suspends regular compare and then gives it back.
        /// </summary>
        private bool _imageCompareStateBeforeQuickCompare;
        private bool _isLibraryModeEnabled;
        private bool _isLibraryModeChecked;
        private bool _isDevelopModeChecked;
        private bool _isInfoModeChecked;
        private bool _isZoomMenuEnabled;
        private bool _isPluginMode;
        private bool _applyCancelBtnsVisible;
        private bool _purchaseVisible;
        private bool _isGalleryButtonChecked;
        /// <summary>
        /// While true, the getters of the trial-masked enabled properties read false, whatever
        /// their own fields hold.
        /// </summary>
        private bool _isTrial;
        private bool _isGallerySingleButtonsEnabled;
        private bool _isDevelopButtonEnabled;
        /// <summary>
        /// Last right panel view reported by the enabled model; SetRightPanelButtonsIsChecked
        /// derives the Library, Develop and Info checked flags from it.
        /// </summary>
        private NavigationToViewRightPanelEnum _selectedRightPanelView;
        /// <summary>
        /// Module that was active before the current OnModuleChanged call. CheckForDisableCompare
        /// reads it before it is overwritten, and Init leaves it at None.
        /// </summary>
        private NavigationToViewEnum _selectedView;
        private ShareViewModel _shareViewModel;
        /// <summary>
        /// Both zoom menus live as long as this view model. ZoomMenuViewModel points at one of them
        /// depending on the module, and the zoom commands act on whichever is current.
        /// </summary>
        private ZoomMenuValuesViewModel _zoomDevelopMenuValuesViewModel;
        private ZoomGalleryMenuValuesViewModel _zoomGalleryMenuValuesViewModel;
        private IZoomMenuViewModel _zoomMenuViewModel;
        private ObservableCollection<IHistoryStepInfo> _historyStepsList;
        private IHistoryStepInfo _selectedHistoryStep;
        private ZoomModeEnum _zoomMode;
        private LocationsViewModel _locationsViewModel;
        private PanelsVisibilityMenuViewModel _panelsVisibilityMenuViewModel;

        #endregion

        #region Dependency Injection Fields

        /// <summary>
        /// Kept after Init so PurchaseCommandExecute can publish ShowPurchase.
        /// </summary>
        private IEventAggregator _eventAggregator;
        private ICommonCommandMediatorContainer _mediatorContainer;
        /// <summary>
        /// Source of the gallery and single-image navigation commands used by GalleryCommandExecute
        /// and SingleImageCommandExecute.
        /// </summary>
        private IDAMCommandMediatorContainer _damMediatorContainer;

        #endregion

        #region Commands

        private DelegateCommand _presetsCommand;
        private DelegateCommand _libraryCommand;
        private DelegateCommand _developCommand;
        private DelegateCommand _infoCommand;
        private DelegateCommand _locationUpCommand;
        private DelegateCommand _zoomInCommand;
        private DelegateCommand _zoomOutCommand;
        private DelegateCommand _zoomCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _applyCommand;
        private DelegateCommand _purchaseCommand;
        private DelegateCommand<bool?> _quickCompareCommand;
        private DelegateCommand<bool?> _compareCommand;
        private DelegateCommand _shareCommand;
        private DelegateCommand _galleryCommand;
        private DelegateCommand _singleImageCommand;

        #endregion

        #region Ctor

        /// <summary>
        /// All setup happens in Init. The parameters go straight to the toolbar model, the enabled
        /// model and the locations view model.
        /// </summary>
        public TopToolbarViewModel(IImageLoader imageReader, DAMContainer container, DAMLoader loader)
        {
            Init(imageReader, container, loader);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Checked state of the Library right panel button. Right panel view and visibility
        /// handlers write it, and LibraryCommandExecute reads it when passing the state on to the
        /// enabled model.
        /// </summary>
        public bool IsLibraryModeChecked
        {
            get => _isLibraryModeChecked;
            set
            {
                if (_isLibraryModeChecked != value)
                {
                    this._isLibraryModeChecked = value;
                    RaisePropertyChanged(nameof(IsLibraryModeChecked));
                }
            }
        }
        public bool IsDevelopModeChecked
        {
            get => _isDevelopModeChecked;
            set
            {
                if (_isDevelopModeChecked != value)
                {
                    this._isDevelopModeChecked = value;
                    RaisePropertyChanged(nameof(IsDevelopModeChecked));
                }
            }
        }
        public bool IsInfoModeChecked
        {
            get => _isInfoModeChecked;
        
            set
            {
                if (_isInfoModeChecked != value)
                {
                    this._isInfoModeChecked = value;
                    RaisePropertyChanged(nameof(IsInfoModeChecked));
                }
            }
        }
        public ShareViewModel ShareViewModel
        {
            get
            {
                return _shareViewModel;
            }
            set
            {
                if (_shareViewModel != value)
                {
                    _shareViewModel = value;
                    RaisePropertyChanged(nameof(ShareViewModel));
                }
            }
        }
        public bool IsPluginMode
        {
            get => _isPluginMode;
            set
            {
                if (_isPluginMode != value)
                {
                    _isPluginMode = value;
                    RaisePropertyChanged(nameof(IsPluginMode));
                }
            }
        }
        public bool IsLibraryModeEnabled
        {
            // Reads false whenever the trial flag is set, even if the stored field is true. The
            // same masking applies to IsZoomMenuEnabled, ToolsButtonIsEnabled,
            // IsCatalogNavigationEnabled, IsRightPanelModeButtonsEnabled, IsDevelopButtonEnabled
            // and IsGallerySingleButtonsEnabled. Because their setters do not run when only the
            // trial flag changes, SetTrialState raises their notifications itself.
            get => _isLibraryModeEnabled && !_isTrial;

            set
            {
                if (_isLibraryModeEnabled != value)
                {
                    _isLibraryModeEnabled = value;
                    RaisePropertyChanged(nameof(IsLibraryModeEnabled));
                }
            }
        }
        public bool IsZoomMenuEnabled
        {
            get => _isZoomMenuEnabled && !_isTrial;
            set
            {
                if (_isZoomMenuEnabled != value)
                {
                    _isZoomMenuEnabled = value;
                    RaisePropertyChanged(nameof(IsZoomMenuEnabled));
                }
            }
        }
        public bool IsShareChecked
        {
            get => _isShareChecked;
        
            set
            {
                if (_isShareChecked != value)
                {
                    _isShareChecked = value;
                    RaisePropertyChanged(nameof(IsShareChecked));
                }
            }
        }
        /// <summary>
        /// Either the gallery or the develop zoom menu. The zoom commands and their CanExecute
        /// checks delegate to whichever one is set.
        /// </summary>
        public IZoomMenuViewModel ZoomMenuViewModel
        {
            get
            {
                return _zoomMenuViewModel;
            }
            set
            {
                if (_zoomMenuViewModel != value)
                {
                    _zoomMenuViewModel = value;
                    RaisePropertyChanged(nameof(ZoomMenuViewModel));
                }
            }
        }
        public ZoomModeEnum ZoomMode
        {
            get => _zoomMode;
            set
            {
                if (_zoomMode != value)
                {
                    _zoomMode = value;
                    RaisePropertyChanged(nameof(ZoomMode));
                }
            }
        }
        public bool PanelsViewButtonIsVisible
        {
            get => _panelsViewButtonIsVisible;
            set
            {
                if (_panelsViewButtonIsVisible != value)
                {
                    _panelsViewButtonIsVisible = value;
                    RaisePropertyChanged(nameof(PanelsViewButtonIsVisible));
                }
            }
        }
        public bool ToolsButtonIsVisible
        {
            get => _toolsButtonIsVisible;
            set
            {
                if (_toolsButtonIsVisible != value)
                {
                    _toolsButtonIsVisible = value;
                    RaisePropertyChanged(nameof(ToolsButtonIsVisible));
                }
            }
        }
        public bool ToolsButtonIsEnabled
        {
            get => _toolsButtonIsEnabled && !_isTrial;
            set
            {
                if (_toolsButtonIsEnabled != value)
                {
                    _toolsButtonIsEnabled = value;
                    RaisePropertyChanged(nameof(ToolsButtonIsEnabled));
                }
            }
        }
        public bool UserAttributesPanelIsVisible
        {
            get => _userAttributesPanelIsVisible;
            set
            {
                if (_userAttributesPanelIsVisible != value)
                {
                    _userAttributesPanelIsVisible = value;
                    RaisePropertyChanged(nameof(UserAttributesPanelIsVisible));
                }
            }
        }
        /// <summary>
        /// Written by the compare handlers below. SetImageCompareWhenQuickCompareChanged clears it
        /// while quick compare is on and restores it afterwards.
        /// </summary>
        public bool IsImageCompare
        {
            get => _isImageCompare;
        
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
            get => _isQuickCompare;
        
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
            get => _presetsIsChecked;
        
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
            get => _presetsIsVisible;
            set
            {
                if (_presetsIsVisible != value)
                {
                    _presetsIsVisible = value;
                    RaisePropertyChanged(nameof(PresetsIsVisible));
                }
            }
        }
        public bool QuickPeviewIsVisible
        {
            get => _quickPeviewIsVisible;
            set
            {
                if (_quickPeviewIsVisible != value)
                {
                    _quickPeviewIsVisible = value;
                    RaisePropertyChanged(nameof(QuickPeviewIsVisible));
                }
            }
        }
        public bool ImageCompareIsVisible
        {
            get => _imageCompareIsVisible;
            set
            {
                if (_imageCompareIsVisible != value)
                {
                    _imageCompareIsVisible = value;
                    RaisePropertyChanged(nameof(ImageCompareIsVisible));
                }
            }
        }
        public bool IsCatalogNavigationEnabled
        {
            get => _isCatalogNavigationEnabled && !_isTrial;
            set
            {
                if (_isCatalogNavigationEnabled != value)
                {
                    _isCatalogNavigationEnabled = value;
                    RaisePropertyChanged(nameof(IsCatalogNavigationEnabled));
                }
            }
        }
        public bool IsRightPanelModeButtonsEnabled
        {
            get => _isRightPanelModeButtonsEnabled && !_isTrial;
            set
            {
                if (_isRightPanelModeButtonsEnabled != value)
                {
                    _isRightPanelModeButtonsEnabled = value;
                    RaisePropertyChanged(nameof(IsRightPanelModeButtonsEnabled));
                }
            }
        }
        public bool IsDevelopButtonEnabled
        {
            get => _isDevelopButtonEnabled && !_isTrial;
            set
            {
                if (_isDevelopButtonEnabled != value)
                {
                    _isDevelopButtonEnabled = value;
                    RaisePropertyChanged(nameof(IsDevelopButtonEnabled));
                }
            }
        }
        public ObservableCollection<IHistoryStepInfo> HistoryStepsList
        {
            get { return _historyStepsList; }
            set
            {
                if (_historyStepsList != value)
                {
                    _historyStepsList = value;
                    RaisePropertyChanged(nameof(HistoryStepsList));
                }
            }
        }
        public IHistoryStepInfo SelectedHistoryStep
        {
            get => _selectedHistoryStep;
            set
            {
                if (_selectedHistoryStep != value)
                {
                    _selectedHistoryStep = value;
                    RaisePropertyChanged(nameof(SelectedHistoryStep));
                }
            }
        }
        public LocationsViewModel LocationsViewModel
        {
            get
            {
                return _locationsViewModel;
            }
            set
            {
                if (_locationsViewModel != value)
                {
                    _locationsViewModel = value;
                    RaisePropertyChanged(nameof(LocationsViewModel));
                }
            }
        }
        public PanelsVisibilityMenuViewModel PanelsVisibilityMenuViewModel
        {
            get
            {
                return _panelsVisibilityMenuViewModel;
            }
            set
            {
                if (_panelsVisibilityMenuViewModel != value)
                {
                    _panelsVisibilityMenuViewModel = value;
                    RaisePropertyChanged(nameof(PanelsVisibilityMenuViewModel));
                }
            }
        }
        /// <summary>
        /// Unlike the setters above, this one and the four that follow raise PropertyChanged on
        /// every assignment, even when the value is unchanged.
        /// </summary>
        public bool ApplyCancelBtnsVisible
        {
            get => _applyCancelBtnsVisible;
            set
            {
                _applyCancelBtnsVisible = value;
                RaisePropertyChanged(nameof(ApplyCancelBtnsVisible));
            }
        }
        public bool PurchaseVisible
        {
            get => _purchaseVisible;
            set
            {
                _purchaseVisible = value;
                RaisePropertyChanged(nameof(PurchaseVisible));
            }
        }
        public bool IsTrial
        {
            get => _isTrial;
            set
            {
                _isTrial = value;
                RaisePropertyChanged(nameof(IsTrial));
            }
        }
        public bool IsGalleryButtonChecked
        {
            get => _isGalleryButtonChecked;
            set
            {
                _isGalleryButtonChecked = value;
                RaisePropertyChanged(nameof(IsGalleryButtonChecked));
            }
        } 
        public bool IsGallerySingleButtonsEnabled
        {
            // Masked by the trial flag. Both OnSelectImageChanged and
            // CheckForDisableGallerySingleButtons write the field, so the last one to run decides
            // the value.
            get => _isGallerySingleButtonsEnabled && !_isTrial;
            set
            {
                _isGallerySingleButtonsEnabled = value;
                RaisePropertyChanged(nameof(IsGallerySingleButtonsEnabled));
            }
        }

        #endregion

        #region Commands Public Properties

        /// <summary>
        /// Commands are created on first read and cached. PresetsCommand and ShareCommand bind
        /// methods of _topToolbarEnableModel, so they must not be read before Init assigns it.
        /// </summary>
        public DelegateCommand PresetsCommand => _presetsCommand ?? (_presetsCommand = new DelegateCommand(_topToolbarEnableModel.PresetsPanelVisibilityChange, PresetsCommandCanExecute));
        public DelegateCommand LibraryCommand => _libraryCommand ?? (_libraryCommand = new DelegateCommand(LibraryCommandExecute));
        public DelegateCommand DevelopCommand => _developCommand ?? (_developCommand = new DelegateCommand(DevelopCommandExecute));
        public DelegateCommand InfoCommand => _infoCommand ?? (_infoCommand = new DelegateCommand(InfoCommandExecute));
        public DelegateCommand LocationUpCommand => _locationUpCommand ?? (_locationUpCommand = new DelegateCommand(LocationUpCommandExecute, LocationUpCommandCanExecute));
        public DelegateCommand ZoomInCommand => _zoomInCommand ?? (_zoomInCommand = new DelegateCommand(ZoomInCommandExecute, ZoomInCommandCanExecute));
        public DelegateCommand ZoomOutCommand => _zoomOutCommand ?? (_zoomOutCommand = new DelegateCommand(ZoomOutCommandExecute, ZoomOutCommandCanExecute));
        public DelegateCommand ZoomCommand => _zoomCommand ?? (_zoomCommand = new DelegateCommand(ZoomCommandExecute, ZoomCommandCanExecute));
        /// <summary>
        /// The bool? comes from the bound toggle. QuickCompareCommandExecute treats null as off,
        /// while CompareCommandExecute throws on null.
        /// </summary>
        public DelegateCommand<bool?> QuickCompareCommand => _quickCompareCommand ?? (_quickCompareCommand = new DelegateCommand<bool?>(QuickCompareCommandExecute, QuickCompareCommandCanExecute));
        public DelegateCommand<bool?> CompareCommand => _compareCommand ?? (_compareCommand = new DelegateCommand<bool?>(CompareCommandExecute, CompareCommandCanExecute));
        public DelegateCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelCommandExecute, CancelCommandCanExecute));
        public DelegateCommand ApplyCommand => _applyCommand ?? (_applyCommand = new DelegateCommand(ApplyCommandExecute, ApplyCommandCanExecute));
        public DelegateCommand ShareCommand => _shareCommand ?? (_shareCommand = new DelegateCommand(ShareCommandExecute, _topToolbarEnableModel.GetIsShareCanExecute));
        public DelegateCommand PurchaseCommand => _purchaseCommand ?? (_purchaseCommand = new DelegateCommand(PurchaseCommandExecute));
        public DelegateCommand GalleryCommand => _galleryCommand ?? (_galleryCommand = new DelegateCommand(GalleryCommandExecute));
        public DelegateCommand SingleImageCommand => _singleImageCommand ?? (_singleImageCommand = new DelegateCommand(SingleImageCommandExecute));

        #endregion

        #region Init
        private void Init(IImageLoader imageReader, DAMContainer container, DAMLoader loader)
        {
            // Starting in trial state keeps every trial-masked button disabled until a
            // TrialChanged event arrives.
            IsImageCompare = false;
            IsTrial = true;
            IsRightPanelModeButtonsEnabled = true;
            // In plugin mode the library button starts disabled, and OnLibraryButtonEnabledChanged
            // keeps applying the same rule afterwards.
            IsLibraryModeEnabled = !PluginHelper.Instance.IsPluginMode;

            // The enabled model is created here because PresetsCommand is read further down when
            // it is hooked to PresetsEnabledChanged.
            _topToolbarEnableModel = new TopToolbarEnabledModel(container.NodeManager.NodeNavigator);
            _topToolbarModel = new TopToolbarModel(imageReader, container);
            // These delegates are how the model reports back. Share popup closing, compare state,
            // zoom mode and scale, fit-to-screen scale, quick compare changes and export
            // completion each land in a handler of this class.
            _topToolbarModel.PopupShareClosed = PopupShareClosed;
            _topToolbarModel.CompareIsStateChanged = CompareIsStateChanged;
            _topToolbarModel.ImageCompareTrigger = ImageCompareTrigger;
            _topToolbarModel.ZoomModeChanged = ZoomModeChanged;
            _topToolbarModel.QuickCompareIsChanging = QuickCompareIsChanging;
            _topToolbarModel.FitToScreenScaleChanged = FitToScreenScaleChanged;
            _topToolbarModel.ExportFinished = OnExportFinished;
            _topToolbarModel.ZoomScaleChanged = ZoomScaleChanged;
            _topToolbarModel.ZoomModeChanged = ZoomModeChanged;
            // Initial value only. RaiseZoomCanExecute refreshes it whenever the enabled model
            // reports a zoom CanExecute change.
            IsZoomMenuEnabled = _topToolbarEnableModel.GetIsZoomCanExecute();

            // All of these handlers are attached before Initialize is called below, so any of
            // these events that Initialize raises already reaches this view model.
            _topToolbarEnableModel.ViewModuleChanged += OnModuleChanged;
            _topToolbarEnableModel.SharePopupCanExecuteAction += RaiseShareCanExecute;
            _topToolbarEnableModel.SharePopupCanExecuteAction += RaiseShareCanExecute;
            _topToolbarEnableModel.ZoomCanExecuteAction += RaiseZoomCanExecute;
            _topToolbarEnableModel.ZoomInCanExecuteAction += RaiseZoomInCanExecute;
            _topToolbarEnableModel.ZoomOutCanExecuteAction += RaiseZoomOutCanExecute;
            _topToolbarEnableModel.ImageCompareCanExecuteAction += RaiseImageCompareCanExecute;
            _topToolbarEnableModel.ImageQuickCompareCanExecuteAction += RaiseImageQuickCompareCanExecute;
            _topToolbarEnableModel.PresetsPanelVisibilityChangedAction += OnPresetsPanelVisibilityChanged;
            _topToolbarEnableModel.PresetsVisibilityChangedAction += OnPresetsVisibilityChanged;
            _topToolbarEnableModel.DevelopButtonEnabledChanged += OnDevelopButtonEnabledChanged;
        
            _topToolbarEnableModel.QuickPreviewVisibilityChangedAction += OnQuickPreviewVisibilityChanged;
            _topToolbarEnableModel.ImageCompareVisibilityChangedAction += OnImageCompareVisibilityChanged;
            _topToolbarEnableModel.PanelsViewButtonVisibilityChangedAction += OnPanelsViewButtonVisibilityChanged;
            _topToolbarEnableModel.ToolsButtonVisibilityChangedAction += OnToolsButtonVisibilityChanged;
            // Reading PresetsCommand here creates the command, which needs _topToolbarEnableModel
            // to be assigned already.
            _topToolbarEnableModel.PresetsEnabledChanged += PresetsCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.CatalogNavigationEnabledChanged += OnCatalogNavigationEnabledChanged;
            _topToolbarEnableModel.RightPanelViewChanged += OnRightPanelViewChanged;
            _topToolbarEnableModel.RightPanelVisibilityChangedAction += OnRightPanelVisibilityChanged;
            _topToolbarEnableModel.RightPanelModeButtonsEnabledChanged += OnRightPanelModeButtonsEnabledChanged;
            _topToolbarEnableModel.LibraryButtonEnabledChanged += OnLibraryButtonEnabledChanged;

            _topToolbarEnableModel.Initialize(container.UIDispatcher);

            // The share popup and the panels menu get the same enabled model instance, so they see
            // the same state this toolbar reacts to.
            _shareViewModel = new ShareViewModel(_topToolbarEnableModel);
            _zoomDevelopMenuValuesViewModel = new ZoomMenuValuesViewModel();
            // The develop zoom menu forwards zoom, zoom in and zoom out to the toolbar model and
            // asks it whether further steps are possible. The gallery menu forwards only its zoom
            // value.
            _zoomDevelopMenuValuesViewModel.Zoom += _topToolbarModel.ZoomValueChange;
            _zoomDevelopMenuValuesViewModel.ZoomIn += _topToolbarModel.ZoomIn;
            _zoomDevelopMenuValuesViewModel.ZoomOut += _topToolbarModel.ZoomOut;
            _zoomDevelopMenuValuesViewModel.IsCanZoomIn = _topToolbarModel.IsCanZoomIn;
            _zoomDevelopMenuValuesViewModel.IsCanZoomOut = _topToolbarModel.IsCanZoomOut;
            _zoomGalleryMenuValuesViewModel = new ZoomGalleryMenuValuesViewModel();
            _zoomGalleryMenuValuesViewModel.Zoom += _topToolbarModel.GalleryZoomValueChange;
            this.LocationsViewModel = new LocationsViewModel(container.UIDispatcher, container.NodeManager, loader);
            this.LocationsViewModel.CanNavigateToParentLocationChanged += OnCanNavigateToParentLocationChanged;

            // The gallery zoom menu is the default until OnModuleChanged picks another.
            ZoomMenuViewModel = _zoomGalleryMenuValuesViewModel;
            this.PanelsVisibilityMenuViewModel = new PanelsVisibilityMenuViewModel(_topToolbarEnableModel);

            // Registering on the shared mediator lets other parts of the app zoom and compare
            // through the same methods the toolbar buttons use, and lets this class answer
            // CanExecute for the panel visibility commands.
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _mediatorContainer.ContentCommands.ZoomOut.ActionExecute = ZoomOutCommandExecute;
            _mediatorContainer.ContentCommands.ZoomIn.ActionExecute = ZoomInCommandExecute;
            // Mediator compare and quick compare act as toggles: each passes the inverse of the
            // current flag.
            _mediatorContainer.ContentCommands.Compare.ActionExecute = OnCompareCommand;
            _mediatorContainer.ContentCommands.QuickCompare.ActionExecute = OnQuickCompareCommand;

            _mediatorContainer.ContentCommands.ZoomIn.FunctionCanExecute = ZoomInCommandCanExecute;
            _mediatorContainer.ContentCommands.ZoomOut.FunctionCanExecute = ZoomOutCommandCanExecute;
            _mediatorContainer.PanelsVisibilityCommands.PanelsVisibilityChange.FunctionCanExecute = PanelsVisibilityChangeCanExecute;
            _mediatorContainer.PanelsVisibilityCommands.RightPanelVisibilityChange.FunctionCanExecute = AdjustersCommandCanExecute;
            _mediatorContainer.PanelsVisibilityCommands.PresetsPanelVisibilityChange.FunctionCanExecute = PresetsCommandCanExecute;

            _damMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            // Handlers are marshalled to the UI thread. The module navigation subscription passes
            // keepSubscriberReferenceAlive as false, so Prism holds that handler weakly. The other
            // four pass true and keep this view model alive through a strong reference.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<TrialChanged>().Subscribe(OnTrialChanged, ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectImageChanged, ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<DocumentUnloaded>().Subscribe(OnDocumentUnloaded, ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnDocumentCreated, ThreadOption.UIThread, true);

            // Read from the same PluginHelper flag that gated IsLibraryModeEnabled at the start of
            // Init.
            IsPluginMode = PluginHelper.Instance.IsPluginMode;

            _selectedView = NavigationToViewEnum.None;
        }

        /// <summary>
        /// Stores the raw value; the getter still masks it with the trial flag.
        /// </summary>
        private void OnDevelopButtonEnabledChanged(bool isEnabled)
        {
            IsDevelopButtonEnabled = isEnabled;
        }

        /// <summary>
        /// Runs the per-module checks before storing the new module, because CheckForDisableCompare
        /// needs the previous one from _selectedView. Gallery selects the gallery zoom menu.
        /// PluginBimor3D puts the toolbar back into trial state if it is not already there and
        /// leaves the zoom menu unchanged. Every other module, Crop included, selects the develop
        /// zoom menu.
        /// </summary>
        private void OnModuleChanged(NavigationToViewEnum navigationToViewEnum)
        {
            CheckApplyCancelBtnsAvailable(navigationToViewEnum);
            CheckForDisableCompare(navigationToViewEnum);
            CheckForDisableGallerySingleButtons(navigationToViewEnum);
            CheckForDisableToolsButton(navigationToViewEnum);

            IsGalleryButtonChecked = navigationToViewEnum == NavigationToViewEnum.Gallery;

            switch (navigationToViewEnum)
            {
                case NavigationToViewEnum.PluginBimor3D:
                    {
                        if (!IsTrial)
                        {
                            SetTrialState(true);
                        }
                        break;
                    }
                case NavigationToViewEnum.Gallery:
                    {
                        ZoomMenuViewModel = _zoomGalleryMenuValuesViewModel;
                        break;
                    }
                case NavigationToViewEnum.Crop:
                    {
                        ZoomMenuViewModel = _zoomDevelopMenuValuesViewModel;
                        break;
                    }
                default:
                    {
                        ZoomMenuViewModel = _zoomDevelopMenuValuesViewModel;
                        break;
                    }
            }

            _selectedView = navigationToViewEnum;
        }

        /// <summary>
        /// The trial-masked getters do not notify when only the trial flag changes, so each is
        /// raised here by name; a new property masked by _isTrial needs a line here too.
        /// PurchaseVisible follows LicenseChecker, not the state argument, so it can differ from
        /// IsTrial.
        /// </summary>
        private void SetTrialState(bool state)
        {
            IsTrial = state;

            RaisePropertyChanged(nameof(IsRightPanelModeButtonsEnabled));
            RaisePropertyChanged(nameof(IsLibraryModeEnabled));
            RaisePropertyChanged(nameof(IsZoomMenuEnabled));
            RaisePropertyChanged(nameof(IsCatalogNavigationEnabled));
            RaisePropertyChanged(nameof(IsGallerySingleButtonsEnabled));
            RaisePropertyChanged(nameof(IsDevelopButtonEnabled));
            RaisePropertyChanged(nameof(ToolsButtonIsEnabled));

            PurchaseVisible = LicenseChecker.Instance.IsTrial;
        }

        /// <summary>
        /// The TrialChanged event carries no value, and receiving it lifts the trial masking.
        /// </summary>
        private void OnTrialChanged()
        {
            SetTrialState(false);
        }

        /// <summary>
        /// Shows the purchase button on navigation to PluginBimor3D, independently of the license
        /// check SetTrialState uses.
        /// </summary>
        private void OnNavigationToModule(NavigationToViewEnum navigationToViewMode)
        {
            if (navigationToViewMode == NavigationToViewEnum.PluginBimor3D)
            {
                PurchaseVisible = true;
            }
        }

        /// <summary>
        /// A null parameters object counts as no selection, so the single-image buttons are
        /// disabled.
        /// </summary>
        public void OnSelectImageChanged(SelectedImageChangedParameters parameters)
        {
            IsGallerySingleButtonsEnabled = parameters?.SelectedModel != null;
        }

        /// <summary>
        /// Together with OnDocumentUnloaded, this ties the tools button to document lifetime, in
        /// addition to the per-module rule in CheckForDisableToolsButton.
        /// </summary>
        private void OnDocumentCreated(IImageDocument obj)
        {
            ToolsButtonIsEnabled = true;
        }

        private void OnDocumentUnloaded()
        {
            ToolsButtonIsEnabled = false;
        }

        /// <summary>
        /// Apply and Cancel are hidden for the listed tool, export and browsing views. For any
        /// other module they show in plugin mode and stay hidden otherwise.
        /// </summary>
        private void CheckApplyCancelBtnsAvailable(NavigationToViewEnum navigationToViewEnum)
        {
            switch (navigationToViewEnum)
            {
                case NavigationToViewEnum.Resize:
                case NavigationToViewEnum.Template:
                case NavigationToViewEnum.Watermark:
                case NavigationToViewEnum.Wordmark:
                case NavigationToViewEnum.BorderEffect:
                case NavigationToViewEnum.Signature:
                case NavigationToViewEnum.Text:
                case NavigationToViewEnum.Extra:
                case NavigationToViewEnum.SavingAndSharing:
                case NavigationToViewEnum.Export:
                case NavigationToViewEnum.Histogram:
                case NavigationToViewEnum.Catalogs:
                case NavigationToViewEnum.Search:
                {
                    ApplyCancelBtnsVisible = false;
                    break;
                }
                default:
                {
                    ApplyCancelBtnsVisible = IsPluginMode;
                    break;
                }
            }
        }

        /// <summary>
        /// Turns compare off on every module change except Crop to Preview. Example: previous Crop
        /// and new Preview give false or false, so compare stays on. Previous Preview and new Crop
        /// make the first test true, so the flag is cleared and the model is told through
        /// CompareCommandExecute(false).
        /// </summary>
        private void CheckForDisableCompare(NavigationToViewEnum navigationToViewEnum)
        {
            if(IsImageCompare && (_selectedView != NavigationToViewEnum.Crop || navigationToViewEnum != NavigationToViewEnum.Preview))
            {
                IsImageCompare = false;
                CompareCommandExecute(false);
            }
        }

        /// <summary>
        /// Enables the single-image buttons for Preview, Gallery and Crop, and disables them in
        /// every other module.
        /// </summary>
        private void CheckForDisableGallerySingleButtons(NavigationToViewEnum navigationToViewEnum)
        {
            switch (navigationToViewEnum)
            {
                case NavigationToViewEnum.Preview:
                case NavigationToViewEnum.Gallery:
                case NavigationToViewEnum.Crop:
                {
                    IsGallerySingleButtonsEnabled = true;
                    break;
                }
                default:
                {
                    IsGallerySingleButtonsEnabled = false;
                    break;
                }
            }
        }

        /// <summary>
        /// In Preview and Crop the tools button is enabled unless the current node is in the trash
        /// or has lost edits. In any other module it is disabled; trial masking still applies on
        /// top.
        /// </summary>
        private void CheckForDisableToolsButton(NavigationToViewEnum navigationToViewEnum)
        {
            if(navigationToViewEnum == NavigationToViewEnum.Preview || navigationToViewEnum == NavigationToViewEnum.Crop)
            {
                ToolsButtonIsEnabled = !_topToolbarEnableModel.IsCurrentNodeTrash && !_topToolbarEnableModel.IsCurrentNodeLostEdits;
            }
            else
            {
                ToolsButtonIsEnabled = false;
            }
        }

        private void OnPresetsPanelVisibilityChanged(bool isVisible)
        {
            PresetsIsChecked = isVisible;
        }

        /// <summary>
        /// Unchecks the share toggle when the model reports that the popup has closed, so the
        /// button matches the popup.
        /// </summary>
        private void PopupShareClosed()
        {
            if (IsShareChecked)
            {
                IsShareChecked = false;
            }
        }
        /// <summary>
        /// Mediator entry point that toggles compare from outside the toolbar;
        /// OnQuickCompareCommand does the same for quick compare.
        /// </summary>
        private void OnCompareCommand()
        {
            CompareCommandExecute(!IsImageCompare);
        }
        private void OnQuickCompareCommand()
        {
            QuickCompareCommandExecute(!IsQuickCompare);
        }
        private void OnPanelsViewButtonVisibilityChanged(bool isVisible)
        {
            PanelsViewButtonIsVisible = isVisible;
        }
        private void OnToolsButtonVisibilityChanged(bool isVisible)
        {
            ToolsButtonIsVisible = isVisible;
        }
        private void OnPresetsVisibilityChanged(bool isVisible)
        {
            PresetsIsVisible = isVisible;
        }
        private void OnQuickPreviewVisibilityChanged(bool isVisible)
        {
            QuickPeviewIsVisible = isVisible;
        }
        private void OnImageCompareVisibilityChanged(bool isVisible)
        {
            ImageCompareIsVisible = isVisible;
        }
        private void OnCatalogNavigationEnabledChanged(bool isEnabled)
        {
            IsCatalogNavigationEnabled = isEnabled;
        }
        private void OnCanNavigateToParentLocationChanged()
        {
            RaiseCanExecuteLocationUpCommand();
        }
        private void OnRightPanelModeButtonsEnabledChanged(bool isEnabled)
        {
            IsRightPanelModeButtonsEnabled = isEnabled;
        }
        /// <summary>
        /// Plugin mode keeps the library button disabled whatever the enabled model reports.
        /// </summary>
        private void OnLibraryButtonEnabledChanged(bool isEnabled)
        {
            IsLibraryModeEnabled = isEnabled && !PluginHelper.Instance.IsPluginMode;
        }
        /// <summary>
        /// Hiding the right panel unchecks all three mode buttons. Showing it restores them from
        /// the last reported view.
        /// </summary>
        private void OnRightPanelVisibilityChanged(bool isVisible)
        {
            if (!isVisible)
            {
                IsLibraryModeChecked = false;
                IsDevelopModeChecked = false;
                IsInfoModeChecked = false;
            }
            else
            {
                SetRightPanelButtonsIsChecked();
            }
        }
        /// <summary>
        /// The view is stored before the flags are recomputed, because
        /// SetRightPanelButtonsIsChecked reads it. In plugin mode, a checked Library button
        /// immediately requests the develop view instead.
        /// </summary>
        private void OnRightPanelViewChanged(NavigationToViewRightPanelEnum view)
        {
            _selectedRightPanelView = view;

            SetRightPanelButtonsIsChecked();

            if (IsLibraryModeChecked && IsPluginMode)
            {
                SwitchToDevelopModule();
            }
        }

        /// <summary>
        /// Does nothing while the right panel visibility setting is off, so the flags keep their
        /// previous values. At most one flag becomes true, and none does if the view is some other
        /// value.
        /// </summary>
        private void SetRightPanelButtonsIsChecked()
        {
            if (CommonSettings.Instance.VisibilitySettings.RightPanelVisibility)
            {
                IsLibraryModeChecked = _selectedRightPanelView == NavigationToViewRightPanelEnum.Library;
                IsDevelopModeChecked = _selectedRightPanelView == NavigationToViewRightPanelEnum.Develop;
                IsInfoModeChecked = _selectedRightPanelView == NavigationToViewRightPanelEnum.Info;
            }
        }

        /// <summary>
        /// Example: compare is on and quick compare turns on, so the saved value becomes true and
        /// IsImageCompare becomes false. When quick compare turns off, IsImageCompare returns to
        /// true.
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
        /// Flips the compare flag and pushes the new state to the model.
        /// </summary>
        private void ImageCompareTrigger()
        {
            IsImageCompare = !IsImageCompare;
            _topToolbarModel.ImageCompareExecute(IsImageCompare);
        }

        /// <summary>
        /// Called by the model with a compare state. When the flag already matches, nothing is set
        /// and the model is not called again.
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
        /// The guard returns only when quick compare is already on and is asked on again. Without
        /// it, a repeated request would save IsImageCompare again, now false, and lose the compare
        /// state held from before quick compare. The flag and the save or restore step are updated
        /// before the model is asked to show or hide quick compare.
        /// </summary>
        private void ImageQuickCompare(bool isVisible)
        {
            //No need to reset QuickCompare if it is already being handled by event from Model
            if (IsQuickCompare && IsQuickCompare == isVisible)
            {
                return;
            }

            IsQuickCompare = isVisible;
            SetImageCompareWhenQuickCompareChanged(isVisible);
            _topToolbarModel.ImageQuickCompareExecute(isVisible);
        }
        private void RaiseCanExecuteLocationUpCommand()
        {
            LocationUpCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region CanExecute

        /// <summary>
        /// Zoom buttons need the enabled model to allow zooming and the current zoom menu, gallery
        /// or develop, to allow the step.
        /// </summary>
        private bool ZoomOutCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsZoomCanExecute() && ZoomMenuViewModel.ZoomOutCommandCanExecute();

        }
        private bool ZoomInCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsZoomCanExecute() && ZoomMenuViewModel.ZoomInCommandCanExecute();
        }
        private bool ZoomCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsZoomCanExecute() && ZoomMenuViewModel.ZoomCommandCanExecute();
        }
        /// <summary>
        /// LocationsViewModel raises CanNavigateToParentLocationChanged, which leads to
        /// RaiseCanExecuteLocationUpCommand re-querying this.
        /// </summary>
        private bool LocationUpCommandCanExecute()
        {
            return LocationsViewModel.GetCanNavigateToParentLocation();
        }
        /// <summary>
        /// The argument is ignored; availability comes from the enabled model alone, as in
        /// CompareCommandExecute's check.
        /// </summary>
        private bool QuickCompareCommandCanExecute(bool? isQuickCompare)
        {
            return _topToolbarEnableModel.GetIsImageQuickCompareCanExecute();
        }
        private bool CompareCommandCanExecute(bool? isQuickCompare)
        {
            return _topToolbarEnableModel.GetIsImageCompareCanExecute();
        }
        private bool PresetsCommandCanExecute()
        {
            return _topToolbarEnableModel.GetPresetsCommandCanExecute();
        }
        /// <summary>
        /// Also registered on the mediator as the CanExecute for right panel visibility changes.
        /// </summary>
        private bool AdjustersCommandCanExecute()
        {
            return _topToolbarEnableModel.GetAdjustersCommandCanExecute();
        }

        private bool CancelCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsCancelCommandCanExecute();
        }

        private bool ApplyCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsApplyCommandCanExecute();
        }

        #endregion

        #region Command Execute
        /// <summary>
        /// Passes the current IsLibraryModeChecked value to the enabled model; the Develop and Info
        /// commands do the same with their own flags.
        /// </summary>
        private void LibraryCommandExecute()
        {
            _topToolbarEnableModel.LibraryIsCheckedChanged(IsLibraryModeChecked);
        }

        private void DevelopCommandExecute()
        {
            _topToolbarEnableModel.DevelopIsCheckedChanged(IsDevelopModeChecked);
        }

        /// <summary>
        /// Requests the develop view unconditionally, whatever IsDevelopModeChecked holds.
        /// </summary>
        private void SwitchToDevelopModule()
        {
            _topToolbarEnableModel.DevelopIsCheckedChanged(true);
        }

        private void InfoCommandExecute()
        {
            _topToolbarEnableModel.InfoIsCheckedChanged(IsInfoModeChecked);
        }
        /// <summary>
        /// Opens or closes the share popup according to the current toggle state.
        /// </summary>
        private void ShareCommandExecute()
        {
            _topToolbarModel.ShowPopup(IsShareChecked);
        }
        /// <summary>
        /// Navigation goes through the DAM mediator and is skipped when its command cannot execute;
        /// the single-image command follows the same pattern.
        /// </summary>
        private void GalleryCommandExecute()
        {
            if (_damMediatorContainer.GalleryCommands.NavigateToGalleryView.CanExecute())
            {
                _damMediatorContainer.GalleryCommands.NavigateToGalleryView.Execute();
            }
        }
        private void SingleImageCommandExecute()
        {
            if (_damMediatorContainer.GalleryCommands.NavigateToSingleImageView.CanExecute())
            {
                _damMediatorContainer.GalleryCommands.NavigateToSingleImageView.Execute();
            }
        }
        private void LocationUpCommandExecute()
        {
            // The null-conditional call does nothing if LocationsViewModel has not been set.
            LocationsViewModel?.NavigateToParentLocation();
        }
        private void ZoomModeChanged(ZoomModeEnum zoomMode)
        {
            ZoomMode = zoomMode;
        }
        /// <summary>
        /// Scale updates go to the develop zoom menu only; the gallery menu does not receive them.
        /// </summary>
        private void ZoomScaleChanged(double value)
        {
            _zoomDevelopMenuValuesViewModel.ZoomScaleChanged(value);
        }
        /// <summary>
        /// In plugin mode a finished export closes the application.
        /// </summary>
        private void OnExportFinished()
        {
            if (IsPluginMode)
            {
                CloseApplication();
            }
        }

        /// <summary>
        /// Fit-to-screen scale feeds the develop zoom menu. The zoom in and out buttons are then
        /// re-evaluated, because the menu's limits can change with it.
        /// </summary>
        private void FitToScreenScaleChanged(double value)
        {
            _zoomDevelopMenuValuesViewModel.SetFitToScreenValue(value);
            RaiseZoomCommandsCanExecute();
        }

        /// <summary>
        /// Each zoom action goes to the current zoom menu and then re-raises CanExecute for zoom in
        /// and out, so a button greys out once the menu reports a limit. The mediator's ZoomIn and
        /// ZoomOut run these same methods.
        /// </summary>
        private void ZoomCommandExecute()
        {
            ZoomMenuViewModel.ZoomCommandExecute();
            RaiseZoomCommandsCanExecute();
        }

        private void ZoomOutCommandExecute()
        {
            ZoomMenuViewModel.ZoomOutCommandExecute();
            RaiseZoomCommandsCanExecute();
        }

        private void ZoomInCommandExecute()
        {
            ZoomMenuViewModel.ZoomInCommandExecute();
            RaiseZoomCommandsCanExecute();
        }
        private void RaiseZoomCommandsCanExecute()
        {
            ZoomInCommand.RaiseCanExecuteChanged();
            ZoomOutCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// A null toggle value is treated as off.
        /// </summary>
        private void QuickCompareCommandExecute(bool? isVisible)
        {
            if (isVisible.HasValue)
            {
                ImageQuickCompare(isVisible.Value);
            }
            else
            {
                ImageQuickCompare(false);
            }
        }

        /// <summary>
        /// Forwards the requested state to the model without touching IsImageCompare. That flag is
        /// set by CompareIsStateChanged, ImageCompareTrigger, CheckForDisableCompare and the quick
        /// compare handling.
        /// </summary>
        private void CompareCommandExecute(bool? isVisible)
        {
            if (!isVisible.HasValue)
            {
                throw new Exception("isVisible is null");
            }
            _topToolbarModel.ImageCompareExecute((bool)isVisible);
        }

        private void CancelCommandExecute()
        {
            CloseApplication();
        }

        /// <summary>
        /// As an async void handler, the command returns to its caller at the first await while the
        /// export continues.
        /// </summary>
        private async void ApplyCommandExecute()
        {
            await _topToolbarModel.ExportToPlugin();
        }

        private void PurchaseCommandExecute()
        {
            _eventAggregator.GetEvent<ShowPurchase>().Publish();
        }

        /// <summary>
        /// Closing goes through the shared Files Close command; Cancel and finished exports in
        /// plugin mode both use it.
        /// </summary>
        private void CloseApplication()
        {
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close.Execute();
        }
        #endregion

        #region Can execute notifications

        private void RaiseShareCanExecute()
        {
            ShareCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Besides re-evaluating the zoom command, this refreshes IsZoomMenuEnabled from the same
        /// enabled model check.
        /// </summary>
        private void RaiseZoomCanExecute()
        {
            ZoomCommand.RaiseCanExecuteChanged();
            IsZoomMenuEnabled= _topToolbarEnableModel.GetIsZoomCanExecute();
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
        /// Panels visibility change is allowed only when both the presets and the adjusters
        /// commands are allowed.
        /// </summary>
        private bool PanelsVisibilityChangeCanExecute()
        {
            return PresetsCommandCanExecute() && AdjustersCommandCanExecute();
        }
        /// <summary>
        /// Model callback for quick compare changes, routed through the same guard the toggle and
        /// mediator use.
        /// </summary>
        private void QuickCompareIsChanging(bool isVisible)
        {
            ImageQuickCompare(isVisible);
        }
        #endregion
    }
}
