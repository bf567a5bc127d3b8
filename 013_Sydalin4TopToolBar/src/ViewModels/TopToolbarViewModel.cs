/*
 * Turns the state of a top toolbar into bindable properties and Prism commands, and turns button
 * presses into calls on two models and on shared command mediators. Init builds a
 * TopToolbarEnabledModel, which reports enabled and visibility changes and answers can-execute
 * queries, and a TopToolbarModel, which carries out zoom, compare, share and export and reports
 * back through delegate properties. The view model then builds the share, zoom and panels menus,
 * registers handlers with the shared mediators, subscribes to aggregator events on the UI thread,
 * and last calls InitToolbar. A trial flag, true from the start, forces six enabled getters to
 * false until a TrialChanged event arrives. Module changes pick the zoom menu, the Apply/Cancel
 * visibility and whether image compare stays on.
 */
using System;
using Unity;
using Sydalin.Core.Containers;
using Sydalin.DAM.Core.Containers;
using static Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Mediators;
using Sydalin4.TopToolBar.Models;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using static Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Localizer;
using Common.Licensing.Models;
using Common.MVVM;
using Common.Plugin;
using Common.Settings;
using Common.UI.Interfaces;
using Common.UI.ViewModels;
using Prism.Commands;
using Prism.Events;

namespace Sydalin4.TopToolBar.ViewModels {
    /// <summary>
    /// Setters in the Props region notify only when the value changes. Setters in the Commands
    /// region notify on every assignment.
    /// </summary>
    public class TopToolbarViewModel : ObservableItem, ITopToolbarViewModel {
        /// <summary>
        /// Carries out zoom, compare, share popup and export work, and reports results through the
        /// callbacks assigned in Init.
        /// </summary>
        private TopToolbarModel _topToolbarModel;
        /// <summary>
        /// Source of enabled and visibility events and of the can-execute answers. It is built from
        /// the node navigator and the plugin helper.
        /// </summary>
        private TopToolbarEnabledModel _topToolbarEnableModel;
        private bool _presetsIsChecked;
        private bool _presetsIsVisible;
        private bool _quickPeviewIsVisible;
        private bool _panelsViewButtonIsVisible;
        private bool _cropButtonIsVisible;
        private bool _isCatalogNavigationEnabled;
        private bool _isRightPanelModeButtonsEnabled;
        private bool _isImageCompare;
        private bool _isShareChecked;
        private bool _isQuickCompare;
        /// <summary>
        /// Holds the compare flag from when quick compare was switched on, so it can be put back
        /// when quick compare goes off.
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
        private bool _isCropButtonChecked;
        /// <summary>
        /// Starts true in Init. While true, every getter that ends in "&amp;&amp; !_isTrial"
        /// returns false, whatever its backing field holds.
        /// </summary>
        private bool _isTrial;
        private bool _isGallerySingleButtonsEnabled;
        private bool _isDevelopButtonEnabled;
        /// <summary>
        /// Last right panel view reported by the enable model. It is read again when the panel
        /// becomes visible, to restore the check marks.
        /// </summary>
        private NavigationToViewRightPanelEnum _selectedRightPanelView;
        /// <summary>
        /// Module shown before the current change. Init sets it to None, and OnModuleChanged
        /// updates it last, so CheckForDisableCompare still sees the previous module.
        /// </summary>
        private NavigationToViewEnum _selectedView;
        private ShareViewModel _shareViewModel;
        /// <summary>
        /// Zoom menu used for every module except Gallery. It is the only menu that receives scale
        /// and fit-to-screen updates.
        /// </summary>
        private ZoomMenuValuesViewModel _zoomDevelopMenuValuesViewModel;
        private ZoomGalleryMenuValuesViewModel _zoomGalleryMenuValuesViewModel;
        /// <summary>
        /// Points at either the gallery or the develop zoom menu. The zoom commands and their
        /// can-execute checks act on whichever one is current.
        /// </summary>
        private IZoomMenuViewModel _zoomMenuViewModel;
        private IHistoryStepInfo _selectedHistoryStep;
        private ZoomModeEnum _zoomMode;
        private PanelsVisibilityMenuViewModel _panelsVisibilityMenuViewModel;

        private IEventAggregator _eventAggregator;
        private ICommonCommandMediatorContainer _mediatorContainer;
        private IDAMCommandMediatorContainer _damMediatorContainer;

        /// <summary>
        /// The NodeManager is passed on as an INodeManager, and only its NodeNavigator is used.
        /// </summary>
        public TopToolbarViewModel(DAMContainer container, NodeManager nodeManager) {
            Init(container, nodeManager);
        }

        #region Props

        /// <summary>
        /// The Library, Develop and Info flags are set together by SetRightPanelButtonsIsChecked,
        /// so at most one is true after that call. Their commands pass the current flag to the
        /// enable model.
        /// </summary>
        public bool IsLibraryModeChecked {
            get => _isLibraryModeChecked;
            set {
                if (_isLibraryModeChecked != value) {
                    _isLibraryModeChecked = value;
                    RaisePropertyChanged("IsLibraryModeChecked");
                }
            }
        }

        public bool IsDevelopModeChecked {
            get => _isDevelopModeChecked;
            set {
                if (_isDevelopModeChecked != value) {
                    _isDevelopModeChecked = value;
                    RaisePropertyChanged("IsDevelopModeChecked");
                }
            }
        }

        public bool IsInfoModeChecked {
            get => _isInfoModeChecked;
            set {
                if (_isInfoModeChecked != value) {
                    _isInfoModeChecked = value;
                    RaisePropertyChanged("IsInfoModeChecked");
                }
            }
        }

        public ShareViewModel ShareViewModel {
            get { return _shareViewModel; }
            set {
                if (_shareViewModel != value) {
                    _shareViewModel = value;
                    RaisePropertyChanged("ShareViewModel");
                }
            }
        }

        public bool IsPluginMode {
            get { return _isPluginMode; }
            set {
                if (_isPluginMode != value) {
                    _isPluginMode = value;
                    RaisePropertyChanged("IsPluginMode");
                }
            }
        }

        /// <summary>
        /// The setter compares only the backing field, so a trial change does not notify through
        /// here. SetTrialState raises this name separately.
        /// </summary>
        public bool IsLibraryModeEnabled {
            get { return _isLibraryModeEnabled && !_isTrial; }
            set {
                if (_isLibraryModeEnabled != value) {
                    _isLibraryModeEnabled = value;
                    RaisePropertyChanged("IsLibraryModeEnabled");
                }
            }
        }

        /// <summary>
        /// Like the other trial-masked getters, this reads false during trial even after
        /// RaiseZoomCanExecute stores true.
        /// </summary>
        public bool IsZoomMenuEnabled {
            get { return _isZoomMenuEnabled && !_isTrial; }
            set {
                if (_isZoomMenuEnabled != value) {
                    _isZoomMenuEnabled = value;
                    RaisePropertyChanged("IsZoomMenuEnabled");
                }
            }
        }

        /// <summary>
        /// ShareCommandExecute passes this flag to ShowPopup, and PopupShareClosed resets it when
        /// the popup closes.
        /// </summary>
        public bool IsShareChecked
        {
            get => _isShareChecked;
            set
            {
                if (_isShareChecked != value)
                {
                    _isShareChecked = value;

                    RaisePropertyChanged("IsShareChecked");
                }
            }
        }
        
        /// <summary>
        /// OnModuleChanged replaces this with the gallery or the develop menu, depending on the
        /// module.
        /// </summary>
        public IZoomMenuViewModel ZoomMenuViewModel {
            get => _zoomMenuViewModel;
            set {
                if (_zoomMenuViewModel != value) {
                    _zoomMenuViewModel = value;
                    RaisePropertyChanged("ZoomMenuViewModel");
                }
            }
        }

        public ZoomModeEnum ZoomMode {
            get => _zoomMode;
            set {
                if (_zoomMode != value) {
                    _zoomMode = value;
                    RaisePropertyChanged("ZoomMode");
                }
            }
        }

        public bool PanelsViewButtonIsVisible {
            get => _panelsViewButtonIsVisible;
            set {
                if (_panelsViewButtonIsVisible != value) {
                    _panelsViewButtonIsVisible = value;
                    RaisePropertyChanged("PanelsViewButtonIsVisible");
                }
            }
        }

        public bool CropButtonIsVisible
        {
            get => _cropButtonIsVisible;
            set
            {
                if (_cropButtonIsVisible != value)
                {
                    _cropButtonIsVisible = value;
                    RaisePropertyChanged("CropButtonIsVisible");
                }
            }
        }

        /// <summary>
        /// Changes through CompareIsStateChanged, CheckForDisableCompare and the quick compare save
        /// and restore. CompareCommandExecute itself does not change it.
        /// </summary>
        public bool IsImageCompare
        {
            get { return _isImageCompare; }
            set
            {
                if (_isImageCompare != value)
                {
                    _isImageCompare = value;
                    RaisePropertyChanged("IsImageCompare");
                }
            }
        }

        
        /// <summary>
        /// Set directly by ImageQuickCompare before the model is told, so the flag leads the model.
        /// </summary>
        public bool IsQuickCompare {
            get => _isQuickCompare;
            set {
                if (_isQuickCompare != value) {
                    _isQuickCompare = value;
                    RaisePropertyChanged("IsQuickCompare");
                }
            }
        }

        public bool PresetsIsChecked {
            get => _presetsIsChecked;
            set {
                if (_presetsIsChecked != value) {
                    _presetsIsChecked = value;
                    RaisePropertyChanged("PresetsIsChecked");
                }
            }
        }

        public bool PresetsIsVisible {
            get => _presetsIsVisible;
            set {
                if (_presetsIsVisible != value) {
                    _presetsIsVisible = value;
                    RaisePropertyChanged("PresetsIsVisible");
                }
            }
        }

        public bool QuickPeviewIsVisible {
            get => _quickPeviewIsVisible;
            set {
                if (_quickPeviewIsVisible != value) {
                    _quickPeviewIsVisible = value;
                    RaisePropertyChanged("QuickPeviewIsVisible");
                }
            }
        }
        
        /// <summary>
        /// Masked by trial in the getter. The raw value comes from the enable model's
        /// CatalogNavigationEnabledChanged.
        /// </summary>
        public bool IsCatalogNavigationEnabled {
            get => _isCatalogNavigationEnabled && !_isTrial;
            set {
                if (_isCatalogNavigationEnabled != value) {
                    _isCatalogNavigationEnabled = value;
                    RaisePropertyChanged("IsCatalogNavigationEnabled");
                }
            }
        }

        /// <summary>
        /// Init stores true here, but the getter stays false until the trial flag clears.
        /// </summary>
        public bool IsRightPanelModeButtonsEnabled {
            get { return _isRightPanelModeButtonsEnabled && !_isTrial; }
            set {
                if (_isRightPanelModeButtonsEnabled != value) {
                    _isRightPanelModeButtonsEnabled = value;
                    RaisePropertyChanged("IsRightPanelModeButtonsEnabled");
                }
            }
        }

        public bool IsDevelopButtonEnabled {
            get => _isDevelopButtonEnabled && !_isTrial;
            set {
                if (_isDevelopButtonEnabled != value) {
                    _isDevelopButtonEnabled = value;
                    RaisePropertyChanged(nameof(IsDevelopButtonEnabled));
                }
            }
        }

        /// <summary>
        /// No shown code assigns this. It only notifies the view when set.
        /// </summary>
        public IHistoryStepInfo SelectedHistoryStep {
            get => _selectedHistoryStep;
            set {
                if (_selectedHistoryStep != value) {
                    _selectedHistoryStep = value;
                    RaisePropertyChanged("SelectedHistoryStep");
                }
            }
        }

        public PanelsVisibilityMenuViewModel PanelsVisibilityMenuViewModel {
            get => _panelsVisibilityMenuViewModel;
            set {
                if (_panelsVisibilityMenuViewModel != value) {
                    _panelsVisibilityMenuViewModel = value;
                    RaisePropertyChanged("PanelsVisibilityMenuViewModel");
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command is created on first read and binds the enable model's method at that moment.
        /// It must therefore be read only after Init has created _topToolbarEnableModel, and Init's
        /// own read comes right after that. The can-execute ignores the bool? argument.
        /// </summary>
        public DelegateCommand<bool?> PresetsCommand => _presetsCommand ?? (_presetsCommand = new DelegateCommand<bool?>(_topToolbarEnableModel.PresetsPanelVisibilityChange, _ => PresetsCommandCanExecute()));

        public DelegateCommand LibraryCommand => _libraryCommand ?? (_libraryCommand = new DelegateCommand(LibraryCommandExecute));

        public DelegateCommand DevelopCommand => _developCommand ?? (_developCommand = new DelegateCommand(DevelopCommandExecute));

        public DelegateCommand InfoCommand => _infoCommand ?? (_infoCommand = new DelegateCommand(InfoCommandExecute));

        /// <summary>
        /// CropCommandCanExecute asks the enable model. OnNavigationToModule re-queries it on each
        /// navigation.
        /// </summary>
        public DelegateCommand CropCommand => _cropCommand ?? (_cropCommand = new DelegateCommand(CropCommandExecute, CropCommandCanExecute));

        /// <summary>
        /// The three zoom commands need both the enable model and the current zoom menu to allow
        /// the action.
        /// </summary>
        public DelegateCommand ZoomInCommand => _zoomInCommand ?? (_zoomInCommand = new DelegateCommand(ZoomInCommandExecute, ZoomInCommandCanExecute));

        public DelegateCommand ZoomOutCommand => _zoomOutCommand ?? (_zoomOutCommand = new DelegateCommand(ZoomOutCommandExecute, ZoomOutCommandCanExecute));

        public DelegateCommand ZoomCommand => _zoomCommand ?? (_zoomCommand = new DelegateCommand(ZoomCommandExecute, ZoomCommandCanExecute));

        /// <summary>
        /// The value passed in decides on or off, and null counts as off. The can-execute ignores
        /// the argument.
        /// </summary>
        public DelegateCommand<bool?> QuickCompareCommand =>
            _quickCompareCommand ?? (_quickCompareCommand = new DelegateCommand<bool?>(QuickCompareCommandExecute, QuickCompareCommandCanExecute));

        /// <summary>
        /// Passing null throws. The can-execute ignores the argument.
        /// </summary>
        public DelegateCommand<bool?> CompareCommand =>
            _compareCommand ?? (_compareCommand = new DelegateCommand<bool?>(CompareCommandExecute, CompareCommandCanExecute));

        public DelegateCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelCommandExecute, CancelCommandCanExecute));

        public DelegateCommand ApplyCommand => _applyCommand ?? (_applyCommand = new DelegateCommand(ApplyCommandExecute, ApplyCommandCanExecute));

        /// <summary>
        /// Like PresetsCommand, this captures _topToolbarEnableModel when first read.
        /// RaiseShareCanExecute re-queries it.
        /// </summary>
        public DelegateCommand ShareCommand => _shareCommand ?? (_shareCommand = new DelegateCommand(ShareCommandExecute, _topToolbarEnableModel.GetIsShareCanExecute));

        public DelegateCommand PurchaseCommand => _purchaseCommand ?? (_purchaseCommand = new DelegateCommand(PurchaseCommandExecute));

        public DelegateCommand GalleryCommand => _galleryCommand ?? (_galleryCommand = new DelegateCommand(GalleryCommandExecute));

        public DelegateCommand SingleImageCommand => _singleImageCommand ?? (_singleImageCommand = new DelegateCommand(SingleImageCommandExecute));

        /// <summary>
        /// Set by CheckApplyCancelBtnsAvailable on every module change. It notifies even when the
        /// value is unchanged.
        /// </summary>
        public bool ApplyCancelBtnsVisible {
            get { return _applyCancelBtnsVisible; }
            set {
                _applyCancelBtnsVisible = value;
                RaisePropertyChanged("ApplyCancelBtnsVisible");
            }
        }

        /// <summary>
        /// SetTrialState sets this from LicenseChecker, and OnNavigationToModule forces it true for
        /// Onboarding.
        /// </summary>
        public bool PurchaseVisible {
            get { return _purchaseVisible; }
            set {
                _purchaseVisible = value;
                RaisePropertyChanged("PurchaseVisible");
            }
        }

        /// <summary>
        /// Setting this alone does not refresh the masked getters. SetTrialState raises each of
        /// them after calling this setter.
        /// </summary>
        public bool IsTrial {
            get { return _isTrial; }
            set {
                _isTrial = value;
                RaisePropertyChanged("IsTrial");
            }
        }
        
        /// <summary>
        /// OnModuleChanged sets this to true only when the module is Gallery.
        /// </summary>
        public bool IsGalleryButtonChecked {
            get => _isGalleryButtonChecked;
            set {
                _isGalleryButtonChecked = value;
                RaisePropertyChanged("IsGalleryButtonChecked");
            }
        }

        /// <summary>
        /// OnModuleChanged sets this to true only for the Crop module, and CropCommandExecute reads
        /// it to choose between Crop and Move.
        /// </summary>
        public bool IsCropButtonChecked
        {
            get => _isCropButtonChecked;
            set
            {
                _isCropButtonChecked = value;
                RaisePropertyChanged("IsCropButtonChecked");
            }
        }

        /// <summary>
        /// Written by both OnSelectImageChanged and CheckForDisableGallerySingleButtons, so the
        /// later call decides the value. It is still masked by trial.
        /// </summary>
        public bool IsGallerySingleButtonsEnabled {
            get { return _isGallerySingleButtonsEnabled && !_isTrial; }
            set {
                _isGallerySingleButtonsEnabled = value;
                RaisePropertyChanged("IsGallerySingleButtonsEnabled");
            }
        }
        
        #endregion

        /// <summary>
        /// The steps run in a set order: base flags first, then the two models, then callbacks and
        /// event handlers, then Initialize, then the menus and mediators, then subscriptions, and
        /// InitToolbar last.
        /// </summary>
        private void Init(DAMContainer container, INodeManager nodeManager) {
            IsImageCompare = false;
            // Trial starts on, so every masked enabled getter reads false until OnTrialChanged
            // runs.
            IsTrial = true;
            IsRightPanelModeButtonsEnabled = true;
            // The library button is disabled in plugin mode. OnLibraryButtonEnabledChanged applies
            // the same rule later.
            IsLibraryModeEnabled = !PluginHelper.Instance.IsPluginMode;

            // This must come before any read of PresetsCommand or ShareCommand, because both bind
            // methods of this instance when they are created.
            _topToolbarEnableModel = new TopToolbarEnabledModel(nodeManager.NodeNavigator, PluginHelper.Instance);
            _topToolbarModel = new TopToolbarModel(container);

            // The model reports back through these delegate properties, so a later assignment
            // replaces an earlier one instead of adding to it.
            _topToolbarModel.PopupShareClosed = PopupShareClosed;
            _topToolbarModel.ZoomModeChanged = ZoomModeChanged;
            _topToolbarModel.FitToScreenScaleChanged = FitToScreenScaleChanged;
            _topToolbarModel.ExportFinished = OnExportFinished;
            _topToolbarModel.CompareIsStateChanged = CompareIsStateChanged;
            _topToolbarModel.ZoomScaleChanged = ZoomScaleChanged;
            _topToolbarModel.ZoomModeChanged = ZoomModeChanged;

            // Sets the starting enabled state of the zoom menu. RaiseZoomCanExecute refreshes it
            // afterwards.
            IsZoomMenuEnabled = _topToolbarEnableModel.GetIsZoomCanExecute();

            // Handlers are attached before Initialize runs, so any event that Initialize raises
            // already reaches this view model.
            _topToolbarEnableModel.ViewModuleChanged += OnModuleChanged;
            _topToolbarEnableModel.SharePopupCanExecuteAction += RaiseShareCanExecute;
            _topToolbarEnableModel.SharePopupCanExecuteAction += RaiseShareCanExecute;
            _topToolbarEnableModel.ZoomCanExecuteAction += RaiseZoomCanExecute;
            _topToolbarEnableModel.ZoomInCanExecuteAction += RaiseZoomInCanExecute;
            _topToolbarEnableModel.ZoomOutCanExecuteAction += RaiseZoomOutCanExecute;
            _topToolbarEnableModel.ImageQuickCompareCanExecuteAction += RaiseImageQuickCompareCanExecute;
            _topToolbarEnableModel.ImageCompareCanExecuteAction += RaiseImageCompareCanExecute;

            _topToolbarEnableModel.PresetsPanelVisibilityChangedAction += OnPresetsPanelVisibilityChanged;
            _topToolbarEnableModel.PresetsVisibilityChangedAction += OnPresetsVisibilityChanged;
            _topToolbarEnableModel.DevelopButtonEnabledChanged += OnDevelopButtonEnabledChanged;
            _topToolbarEnableModel.QuickPreviewVisibilityChangedAction += OnQuickPreviewVisibilityChanged;
            _topToolbarEnableModel.PanelsViewButtonVisibilityChangedAction += OnPanelsViewButtonVisibilityChanged;
            _topToolbarEnableModel.CropButtonVisibilityChangedAction += OnCropButtonVisibilityChanged;
            // This reads PresetsCommand for the first time, which creates it now that the enable
            // model exists.
            _topToolbarEnableModel.PresetsEnabledChanged += PresetsCommand.RaiseCanExecuteChanged;
            _topToolbarEnableModel.CatalogNavigationEnabledChanged += OnCatalogNavigationEnabledChanged;
            _topToolbarEnableModel.RightPanelViewChanged += OnRightPanelViewChanged;
            _topToolbarEnableModel.RightPanelVisibilityChangedAction += OnRightPanelVisibilityChanged;
            _topToolbarEnableModel.RightPanelModeButtonsEnabledChanged += OnRightPanelModeButtonsEnabledChanged;
            _topToolbarEnableModel.LibraryButtonEnabledChanged += OnLibraryButtonEnabledChanged;

            // The enable model is given the UI dispatcher. The shown code does not say which
            // thread its events are raised on.
            _topToolbarEnableModel.Initialize(container.UIDispatcher);

            // Assigned to the field, not the property, so no change notification is raised. The
            // view reads it on its first binding.
            _shareViewModel = new ShareViewModel(_topToolbarEnableModel);
            _zoomDevelopMenuValuesViewModel = new ZoomMenuValuesViewModel();
            // The develop menu's zoom, zoom in and zoom out go straight to the model, together
            // with the model's zoom-in and zoom-out limits.
            _zoomDevelopMenuValuesViewModel.Zoom += _topToolbarModel.ZoomValueChange;
            _zoomDevelopMenuValuesViewModel.ZoomIn += _topToolbarModel.ZoomIn;
            _zoomDevelopMenuValuesViewModel.ZoomOut += _topToolbarModel.ZoomOut;
            _zoomDevelopMenuValuesViewModel.IsCanZoomIn = _topToolbarModel.IsCanZoomIn;
            _zoomDevelopMenuValuesViewModel.IsCanZoomOut = _topToolbarModel.IsCanZoomOut;

            _zoomGalleryMenuValuesViewModel = new ZoomGalleryMenuValuesViewModel();
            // The gallery menu wires only a zoom value change to the model's gallery zoom.
            _zoomGalleryMenuValuesViewModel.Zoom += _topToolbarModel.GalleryZoomValueChange;

            // The gallery menu is current until the first module change, which picks the develop
            // menu for every module except Gallery.
            ZoomMenuViewModel = _zoomGalleryMenuValuesViewModel;

            PanelsVisibilityMenuViewModel = new PanelsVisibilityMenuViewModel(_topToolbarEnableModel);

            // Registers handlers so other parts of the program can zoom and compare through shared
            // mediator commands. Compare and quick compare from there flip the current state.
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            _mediatorContainer.ContentCommands.ZoomOut.ActionExecute = ZoomOutCommandExecute;
            _mediatorContainer.ContentCommands.ZoomIn.ActionExecute = ZoomInCommandExecute;
            _mediatorContainer.ContentCommands.QuickCompare.ActionExecute = OnQuickCompareCommand;
            _mediatorContainer.ContentCommands.Compare.ActionExecute = OnCompareCommand;

            _mediatorContainer.ContentCommands.ZoomIn.FunctionCanExecute = ZoomInCommandCanExecute;
            _mediatorContainer.ContentCommands.ZoomOut.FunctionCanExecute = ZoomOutCommandCanExecute;

            // Panel visibility can change only when both the presets check and the adjusters check
            // allow it.
            _mediatorContainer.PanelsVisibilityCommands.PanelsVisibilityChange.FunctionCanExecute = PanelsVisibilityChangeCanExecute;
            _mediatorContainer.PanelsVisibilityCommands.RightPanelVisibilityChange.FunctionCanExecute = AdjustersCommandCanExecute;
            _mediatorContainer.PanelsVisibilityCommands.PresetsPanelVisibilityChange.FunctionCanExecute = PresetsCommandCanExecute;

            _damMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();

            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            // Navigation uses a weakly held subscription (keepSubscriberReferenceAlive false).
            // Trial and selected-image changes keep a strong reference. All three handlers run on
            // the UI thread.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<TrialChanged>().Subscribe(OnTrialChanged, ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectImageChanged, ThreadOption.UIThread, true);

            IsPluginMode = PluginHelper.Instance.IsPluginMode;
            // None means no module has been seen yet, so the first CheckForDisableCompare cannot
            // match the Preview-to-Move exception.
            _selectedView = NavigationToViewEnum.None;

            // The starting zoom goes out once the callbacks and the zoom menus exist.
            _topToolbarModel.InitToolbar();
        }

        private void OnDevelopButtonEnabledChanged(bool isEnabled) {
            IsDevelopButtonEnabled = isEnabled;
        }

        /// <summary>
        /// Compare is checked before _selectedView is updated, so it compares the old module with
        /// the new one. Onboarding only turns trial on and keeps the current zoom menu. Gallery
        /// uses the gallery menu, and every other module, including Preview, uses the develop menu.
        /// </summary>
        private void OnModuleChanged(NavigationToViewEnum navigationToViewEnum) {
            CheckApplyCancelBtnsAvailable(navigationToViewEnum);
            CheckForDisableGallerySingleButtons(navigationToViewEnum);
            CheckForDisableCompare(navigationToViewEnum);
            IsGalleryButtonChecked = navigationToViewEnum == NavigationToViewEnum.Gallery;
            IsCropButtonChecked = navigationToViewEnum == NavigationToViewEnum.Crop;

            switch (navigationToViewEnum)
            {
                case NavigationToViewEnum.Onboarding:
                    // Onboarding puts the trial mask back if it had been cleared.
                    if (!IsTrial) {
                        SetTrialState(true);
                    }
                    break;
                case NavigationToViewEnum.Gallery:
                    ZoomMenuViewModel = _zoomGalleryMenuValuesViewModel;
                    break;
                case NavigationToViewEnum.Preview:
                    ZoomMenuViewModel = _zoomDevelopMenuValuesViewModel;
                    break;
                default:
                    ZoomMenuViewModel = _zoomDevelopMenuValuesViewModel;
                    break;
            }

            _selectedView = navigationToViewEnum;
        }

        /// <summary>
        /// The six trial-masked getters are raised one by one because their setters notify only
        /// when their own backing field changes. PurchaseVisible follows the license checker, not
        /// the state argument.
        /// </summary>
        private void SetTrialState(bool state) {
            IsTrial = state;
            RaisePropertyChanged(nameof(IsRightPanelModeButtonsEnabled));
            RaisePropertyChanged(nameof(IsLibraryModeEnabled));
            RaisePropertyChanged(nameof(IsZoomMenuEnabled));
            RaisePropertyChanged(nameof(IsCatalogNavigationEnabled));
            RaisePropertyChanged(nameof(IsGallerySingleButtonsEnabled));
            RaisePropertyChanged(nameof(IsDevelopButtonEnabled));
            PurchaseVisible = LicenseChecker.Instance.IsTrial;
        }

        /// <summary>
        /// The event has no payload, so each TrialChanged clears the trial mask. Purchase
        /// visibility is then taken from LicenseChecker.
        /// </summary>
        private void OnTrialChanged() {
            SetTrialState(false);
        }

        /// <summary>
        /// Crop availability is re-queried on each navigation. Onboarding shows the purchase button
        /// whatever the license says.
        /// </summary>
        private void OnNavigationToModule(NavigationToViewEnum navigationToViewMode) {
            CropCommand.RaiseCanExecuteChanged();

            if (navigationToViewMode == NavigationToViewEnum.Onboarding) {
                PurchaseVisible = true;
            }
        }

        /// <summary>
        /// A null parameter object or a null SelectedModel both give false.
        /// </summary>
        public void OnSelectImageChanged(SelectedImageChangedParameters parameters) {
            IsGallerySingleButtonsEnabled = parameters?.SelectedModel != null;
        }

        /// <summary>
        /// The editing modules listed here hide Apply and Cancel. Every other module shows them
        /// only in plugin mode.
        /// </summary>
        private void CheckApplyCancelBtnsAvailable(NavigationToViewEnum navigationToViewEnum)
        {
            switch (navigationToViewEnum)
            {
                case NavigationToViewEnum.Exposure:
                case NavigationToViewEnum.Color:
                case NavigationToViewEnum.BlackAndWhite:
                case NavigationToViewEnum.Detail:
                case NavigationToViewEnum.HslPanel:
                case NavigationToViewEnum.ColorSplash:
                case NavigationToViewEnum.Denoise:
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.HealPanel:
                case NavigationToViewEnum.Optics:
                case NavigationToViewEnum.ClonePanel:
                case NavigationToViewEnum.LocalAdjustment:
                case NavigationToViewEnum.Presets:
                    ApplyCancelBtnsVisible = false;
                    break;
                default:
                    ApplyCancelBtnsVisible = IsPluginMode;
                    break;
            }
        }

        /// <summary>
        /// Only the Move, Gallery and Preview modules enable the gallery and single image buttons.
        /// The next selected-image change can override this.
        /// </summary>
        private void CheckForDisableGallerySingleButtons(NavigationToViewEnum navigationToViewEnum) {
            switch (navigationToViewEnum) {
                case NavigationToViewEnum.Move:
                case NavigationToViewEnum.Gallery:
                case NavigationToViewEnum.Preview:
                    IsGallerySingleButtonsEnabled = true;
                    break;
                default:
                    IsGallerySingleButtonsEnabled = false;
                    break;
            }
        }
        
        /// <summary>
        /// Compare stays on in one case only, a move from Preview to Move. For example, with
        /// compare on, Preview to Move keeps it, while Preview to Gallery clears the flag and tells
        /// the model false. When compare is already off, nothing happens.
        /// </summary>
        private void CheckForDisableCompare(NavigationToViewEnum navigationToViewEnum) {
            if (!IsImageCompare) {
                return;
            }

            if (_selectedView == NavigationToViewEnum.Preview && navigationToViewEnum == NavigationToViewEnum.Move) {
                return;
            }

            IsImageCompare = false;
            CompareCommandExecute(false);
        }
        
        private void OnPresetsPanelVisibilityChanged(bool isVisible) {
            PresetsIsChecked = isVisible;
        }

        /// <summary>
        /// Keeps the share toggle in step when the popup closes by itself.
        /// </summary>
        private void PopupShareClosed()
        {
            if (IsShareChecked) {

                IsShareChecked = false;
            }
        }

        /// <summary>
        /// Asks the model for the opposite of the current flag. IsImageCompare changes only when
        /// the model reports back through CompareIsStateChanged.
        /// </summary>
        private void OnCompareCommand() {
            CompareCommandExecute(!IsImageCompare);
        }

        /// <summary>
        /// Passes a non-null value, so the null branch of QuickCompareCommandExecute is not used
        /// from here.
        /// </summary>
        private void OnQuickCompareCommand() {
            QuickCompareCommandExecute(!IsQuickCompare);
        }

        private void OnPanelsViewButtonVisibilityChanged(bool isVisible) {
            PanelsViewButtonIsVisible = isVisible;
        }

        private void OnCropButtonVisibilityChanged(bool isVisible)
        {
            CropButtonIsVisible = isVisible;
        }

        private void OnPresetsVisibilityChanged(bool isVisible) {
            PresetsIsVisible = isVisible;
        }

        private void OnQuickPreviewVisibilityChanged(bool isVisible) {
            QuickPeviewIsVisible = isVisible;
        }

        private void OnCatalogNavigationEnabledChanged(bool isEnabled) {
            IsCatalogNavigationEnabled = isEnabled;
        }

        private void OnRightPanelModeButtonsEnabledChanged(bool isEnabled) {
            IsRightPanelModeButtonsEnabled = isEnabled;
        }
        
        /// <summary>
        /// In plugin mode the library button stays disabled whatever the enable model reports.
        /// </summary>
        private void OnLibraryButtonEnabledChanged(bool isEnabled) {
            IsLibraryModeEnabled = isEnabled && !PluginHelper.Instance.IsPluginMode;
        }

        /// <summary>
        /// Hiding the panel clears all three check marks. Showing it restores them from the last
        /// view, but only if the visibility setting already reads visible.
        /// </summary>
        private void OnRightPanelVisibilityChanged(bool isVisible) {
            if (!isVisible) {
                IsLibraryModeChecked = false;
                IsDevelopModeChecked = false;
                IsInfoModeChecked = false;
            } else {
                SetRightPanelButtonsIsChecked();
            }
        }

        /// <summary>
        /// In plugin mode, a move to the Library view is redirected to Develop. This relies on the
        /// Library check mark that was just set, which is not updated when the panel setting reads
        /// hidden.
        /// </summary>
        private void OnRightPanelViewChanged(NavigationToViewRightPanelEnum view) {
            _selectedRightPanelView = view;
            SetRightPanelButtonsIsChecked();

            if (IsLibraryModeChecked && IsPluginMode) {
                SwitchToDevelopModule();
            }
        }

        /// <summary>
        /// Does nothing while the right panel setting is hidden, so the check marks keep their
        /// values until the panel shows again.
        /// </summary>
        private void SetRightPanelButtonsIsChecked() {
            if (!CommonSettings.Instance.VisibilitySettings.RightPanelVisibility) {
                return;
            }

            IsLibraryModeChecked = _selectedRightPanelView == NavigationToViewRightPanelEnum.Library;
            IsDevelopModeChecked = _selectedRightPanelView == NavigationToViewRightPanelEnum.Develop;
            IsInfoModeChecked = _selectedRightPanelView == NavigationToViewRightPanelEnum.Info;
        }
        
        /// <summary>
        /// Only the flag changes here, and the model is not told. For example, with compare on,
        /// turning quick compare on saves true and clears compare. Turning it off afterwards
        /// restores compare to true.
        /// </summary>
        private void SetImageCompareWhenQuickCompareChanged(bool isVisible) {
            if (isVisible) {
                _imageCompareStateBeforeQuickCompare = IsImageCompare;
                IsImageCompare = false;
            } else {
                IsImageCompare = _imageCompareStateBeforeQuickCompare;
            }
        }

        /// <summary>
        /// Flips the compare flag and passes the new value to the model.
        /// </summary>
        private void ImageCompareTrigger() {
            IsImageCompare = !IsImageCompare;
            _topToolbarModel.ImageCompareExecute(IsImageCompare);
        }
        
        /// <summary>
        /// Acts only when the reported state differs from the flag. The flag is set before the
        /// model is called back, so a repeated report with the same value stops here.
        /// </summary>
        private void CompareIsStateChanged(bool isCompare) {
            if (IsImageCompare != isCompare) {
                IsImageCompare = isCompare;
                _topToolbarModel.ImageCompareExecute(isCompare);
            }
        }

        /// <summary>
        /// Returns early only when quick compare is already on and on is requested again. A
        /// repeated off request still goes through, restoring the saved compare flag and telling
        /// the model false once more.
        /// </summary>
        private void ImageQuickCompare(bool isVisible) {
            if (IsQuickCompare && IsQuickCompare == isVisible) {
                return;
            }

            IsQuickCompare = isVisible;

            SetImageCompareWhenQuickCompareChanged(isVisible);
            _topToolbarModel.ImageQuickCompareExecute(isVisible);
        }

        /// <summary>
        /// Both answers must be true. The second comes from whichever zoom menu the last module
        /// change selected.
        /// </summary>
        private bool ZoomOutCommandCanExecute() {
            return _topToolbarEnableModel.GetIsZoomCanExecute() && ZoomMenuViewModel.ZoomOutCommandCanExecute();
        }

        private bool ZoomInCommandCanExecute() {
            return _topToolbarEnableModel.GetIsZoomCanExecute() && ZoomMenuViewModel.ZoomInCommandCanExecute();
        }

        private bool ZoomCommandCanExecute() {
            return _topToolbarEnableModel.GetIsZoomCanExecute() && ZoomMenuViewModel.ZoomCommandCanExecute();
        }

        /// <summary>
        /// The nullable argument is not used. Only the enable model decides.
        /// </summary>
        private bool QuickCompareCommandCanExecute(bool? isQuickCompare) {
            return _topToolbarEnableModel.GetIsImageQuickCompareCanExecute();
        }

        private bool CompareCommandCanExecute(bool? isQuickCompare) {
            return _topToolbarEnableModel.GetIsImageCompareCanExecute();
        }

        private bool PresetsCommandCanExecute() {
            return _topToolbarEnableModel.GetPresetsCommandCanExecute();
        }

        /// <summary>
        /// Also serves as the mediator's can-execute for changing the right panel's visibility.
        /// </summary>
        private bool AdjustersCommandCanExecute() {
            return _topToolbarEnableModel.GetAdjustersCommandCanExecute();
        }

        private bool CancelCommandCanExecute() {
            return _topToolbarEnableModel.GetIsCancelCommandCanExecute();
        }

        private bool ApplyCommandCanExecute() {
            return _topToolbarEnableModel.GetIsApplyCommandCanExecute();
        }

        /// <summary>
        /// Passes the current checked flag as it is. The enable model decides what the toggle
        /// means.
        /// </summary>
        private void LibraryCommandExecute() {
            _topToolbarEnableModel.LibraryIsCheckedChanged(IsLibraryModeChecked);
        }

        private void DevelopCommandExecute() {
            _topToolbarEnableModel.DevelopIsCheckedChanged(IsDevelopModeChecked);
        }

        /// <summary>
        /// Acts as if Develop had been checked, whatever the current flag is.
        /// </summary>
        private void SwitchToDevelopModule() {
            _topToolbarEnableModel.DevelopIsCheckedChanged(true);
        }

        private void InfoCommandExecute() {
            _topToolbarEnableModel.InfoIsCheckedChanged(IsInfoModeChecked);
        }

        /// <summary>
        /// Runs the Crop tool when IsCropButtonChecked is true at the moment the command runs, and
        /// the Move tool otherwise.
        /// </summary>
        private void CropCommandExecute()
        {
            if (IsCropButtonChecked)
            {
                _mediatorContainer.ToolsCommands.Crop.Execute();
            }
            else
            {
                _mediatorContainer.ToolsCommands.Move.Execute();
            }
        }

        private bool CropCommandCanExecute()
        {
            return _topToolbarEnableModel.GetIsCropCanExecute();
        }

        /// <summary>
        /// The popup is shown or hidden according to the toggle's current value.
        /// </summary>
        private void ShareCommandExecute()
        {
            _topToolbarModel.ShowPopup(IsShareChecked);
        }

        /// <summary>
        /// Checks CanExecute first, so a press does nothing while gallery navigation is
        /// unavailable. The single image command below follows the same pattern.
        /// </summary>
        private void GalleryCommandExecute() {
            if (_damMediatorContainer.GalleryCommands.NavigateToGalleryView.CanExecute()) {
                _damMediatorContainer.GalleryCommands.NavigateToGalleryView.Execute();
            }
        }

        private void SingleImageCommandExecute() {
            if (_damMediatorContainer.GalleryCommands.NavigateToSingleImageView.CanExecute()) {
                _damMediatorContainer.GalleryCommands.NavigateToSingleImageView.Execute();
            }
        }

        /// <summary>
        /// Updates the bound onboarding flag and asks the enable model to apply its onboarding
        /// enabled rules.
        /// </summary>
        public void SetOnboardingView(bool isOnboardingView) {
            IsOnboardingVisible = isOnboardingView;
            _topToolbarEnableModel.SetEnabledForOnboarding(isOnboardingView);
        }

        private void ZoomModeChanged(ZoomModeEnum zoomMode) {
            ZoomMode = zoomMode;
        }

        /// <summary>
        /// Scale changes reach only the develop zoom menu, and the gallery menu does not receive
        /// them.
        /// </summary>
        private void ZoomScaleChanged(double value) {
            _zoomDevelopMenuValuesViewModel.ZoomScaleChanged(value);
        }
        
        /// <summary>
        /// In plugin mode, a finished export closes the application. Together with
        /// ApplyCommandExecute this gives the sequence Apply, export, close.
        /// </summary>
        private void OnExportFinished() {
            if (IsPluginMode) {
                CloseApplication();
            }
        }

        /// <summary>
        /// A new fit-to-screen value can shift the zoom-in and zoom-out limits, so both commands
        /// are re-queried.
        /// </summary>
        private void FitToScreenScaleChanged(double value) {
            _zoomDevelopMenuValuesViewModel.SetFitToScreenValue(value);
            RaiseZoomCommandsCanExecute();
        }

        /// <summary>
        /// After any zoom, only ZoomIn and ZoomOut are re-queried. ZoomCommand is refreshed only
        /// through RaiseZoomCanExecute.
        /// </summary>
        private void ZoomCommandExecute() {
            ZoomMenuViewModel.ZoomCommandExecute();
            RaiseZoomCommandsCanExecute();
        }

        private void ZoomOutCommandExecute() {
            ZoomMenuViewModel.ZoomOutCommandExecute();
            RaiseZoomCommandsCanExecute();
        }

        private void ZoomInCommandExecute() {
            ZoomMenuViewModel.ZoomInCommandExecute();
            RaiseZoomCommandsCanExecute();
        }
        
        private void RaiseZoomCommandsCanExecute() {
            ZoomInCommand.RaiseCanExecuteChanged();
            ZoomOutCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A null value, as from an indeterminate toggle, is treated as off.
        /// </summary>
        private void QuickCompareCommandExecute(bool? isVisible) {
            if (!isVisible.HasValue) {
                ImageQuickCompare(false);
                return;
            }

            ImageQuickCompare(isVisible.Value);
        }

        /// <summary>
        /// Null throws instead of being treated as off. The internal callers always pass a value.
        /// </summary>
        private void CompareCommandExecute(bool? isVisible) {
            if (!isVisible.HasValue) {
                throw new Exception("isVisible is null");
            }
            
            _topToolbarModel.ImageCompareExecute(isVisible.Value);
        }
        
        /// <summary>
        /// Closes without exporting. Apply goes through ExportToPlugin first.
        /// </summary>
        private void CancelCommandExecute() {
            CloseApplication();
        }

        private void ApplyCommandExecute() {
            _topToolbarModel.ExportToPlugin();
        }
        
        /// <summary>
        /// Raises the ShowPurchase event. The handling of that event lies elsewhere.
        /// </summary>
        private void PurchaseCommandExecute() {
            _eventAggregator.GetEvent<ShowPurchase>().Publish();
        }

        /// <summary>
        /// Runs the shared Close file command. Cancel and a finished export in plugin mode both end
        /// here.
        /// </summary>
        private void CloseApplication() {
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close.Execute();
        }

        private void RaiseShareCanExecute() {
            ShareCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Also refreshes the stored zoom menu flag, which stays masked by trial in its getter.
        /// </summary>
        private void RaiseZoomCanExecute() {
            ZoomCommand.RaiseCanExecuteChanged();
            IsZoomMenuEnabled = _topToolbarEnableModel.GetIsZoomCanExecute();
        }

        private void RaiseZoomInCanExecute() {
            ZoomInCommand.RaiseCanExecuteChanged();
        }
        
        private void RaiseZoomOutCanExecute() {
            ZoomOutCommand.RaiseCanExecuteChanged();
        }

        private void RaiseImageQuickCompareCanExecute() {
            QuickCompareCommand.RaiseCanExecuteChanged();
        }
        
        private void RaiseImageCompareCanExecute() {
            CompareCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Combines the presets and adjusters checks, which the mediator also uses one at a time.
        /// </summary>
        private bool PanelsVisibilityChangeCanExecute() {
            return PresetsCommandCanExecute() && AdjustersCommandCanExecute();
        }

        /// <summary>
        /// In the shown code this changes only through SetOnboardingView.
        /// </summary>
        private bool _isOnboardingVisible;
        public bool IsOnboardingVisible {
            get => _isOnboardingVisible;
            set {
                if (_isOnboardingVisible != value) {
                    _isOnboardingVisible = value;
                    RaisePropertyChanged(nameof(IsOnboardingVisible));
                }
            }
        }

        /// <summary>
        /// Follows the same path as a non-null quick compare request.
        /// </summary>
        private void QuickCompareIsChanging(bool isVisible)
        {
            ImageQuickCompare(isVisible);
        }

        /// <summary>
        /// Each command field stays null until its property is read for the first time, and is then
        /// reused.
        /// </summary>
        private DelegateCommand<bool?> _presetsCommand;
        private DelegateCommand _libraryCommand;
        private DelegateCommand _developCommand;
        private DelegateCommand _infoCommand;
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
        private DelegateCommand _cropCommand;

    }
}
