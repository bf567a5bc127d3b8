/*
 * View model for the brush toolbar, which forwards user choices to a BrushModel. The current
 * preset is a clone kept in SelectedOption. Its change events push brush settings, converted with
 * the render manager, and mask settings for the current layout into the model. Init wires the
 * shared mediator commands for size, softness, opacity, mode toggle, Done and mask visibility to
 * handlers here. OnNavigateTo stores the document and subscribes to layout, mask and scale
 * notifications, and OnNavigateFrom removes them. Mask visibility is kept by starting or stopping
 * the model's mask reception, and the model's BrushModeChanged flows back into the draw and erase
 * properties.
 */
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Cursors.Enums;
using Common.Infrastructure;
using Common.Infrastructure.Enums;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Modes;
using Common.MVVM;
using MiplWrapper;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Common.Brush.Models;
using Common.Infrastructure.Mediators;

namespace Common.Brush.ViewModels
{
    public class ToolBarViewModel : ObservableItem
    {
        private readonly IEventAggregator _eventAggregator;

        private BrushPresetViewModel _selectedOption;
        private BrushModel _brushModel;
        private IImageDocument _document;
        private IRenderManager _renderManager;
        private SubscriptionToken _eventTokenCurrentLayoutChanged;
        private SubscriptionToken _eventTokenShowMask;
        private SubscriptionToken _eventTokenLayerMaskChanged;
        private SubscriptionToken _eventTokenFilterMaskChanged;
        private string _selectedLayoutName;
        private bool _isEraseMode;
        private bool _isMaskVisible;
        /// <summary>
        /// Starts true, matching the Plus cursor that Init sets.
        /// </summary>
        private bool _isDrawMode = true;
        private bool _isBrushPanelVisible = true;
        private double _availableHeight;
        private double _availableWidth;
        /// <summary>
        /// Set by OnNavigateTo and exposed for binding.
        /// </summary>
        private NavigationToViewEnum _currentMaskMode;
        private ICommonCommandMediatorContainer _mediatorContainer;
        private BrushSizeHelper _helper;
        /// <summary>
        /// Widths at or below this value hide the brush panel in SizeChangedCommandExecute.
        /// </summary>
        private int MinToolBarWidth => 900;

        public event Action UpdateMask;
        public event Action<bool> MaskVisibilityChanged;

        public ToolBarViewModel(BrushModel brushModel, IRenderManager renderManager)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _brushModel = brushModel.OrThrowIfNull(nameof(brushModel));
            // Mode toggles made inside the model reach the draw and erase properties through
            // UpdateDrawMode.
            _brushModel.BrushModeChanged += UpdateDrawMode;
            Init();
        }

        /// <summary>
        /// Re-queried from BrushPresetItems on every read.
        /// </summary>
        public IList<BrushPresetViewModel> BrushItems => BrushPresetItems.GetPresetsViewModels();

        public BrushPresetViewModel SelectedOption
        {
            get => _selectedOption;
            // Assigned only through SelectBrushPreset. Assigning the same instance does nothing. A
            // new instance is announced and its brush settings are pushed into the model at once.
            private set
            {
                if (_selectedOption == value)
                {
                    return;
                }
                _selectedOption = value;
                RaisePropertyChanged(nameof(SelectedOption));
                UpdateBrushSettings();
            }
        }

        public NavigationToViewEnum CurrentMaskMode
        {
            get { return _currentMaskMode; }
            set
            {
                _currentMaskMode = value;
                RaisePropertyChanged(nameof(CurrentMaskMode));
            }
        }

        public string SelectedLayoutName
        {
            get { return _selectedLayoutName; }
            set
            {
                _selectedLayoutName = value;
                RaisePropertyChanged(nameof(SelectedLayoutName));
            }
        }

        public bool IsDrawMode
        {
            get { return _isDrawMode; }
            set
            {
                _isDrawMode = value;
                // Only true triggers a mode change. Setting false just stores the flag and raises
                // the notification.
                if (value)
                {
                    SetBrushMode(BrushModeEnum.PAINT);
                }
                RaisePropertyChanged(nameof(IsDrawMode));
            }
        }

        public bool IsEraseMode
        {
            get { return _isEraseMode; }
            set
            {
                _isEraseMode = value;
                // Works like IsDrawMode: true switches the model to ERASER, and false only updates
                // the flag.
                if (value)
                {
                    SetBrushMode(BrushModeEnum.ERASER);
                }
                RaisePropertyChanged(nameof(IsEraseMode));
            }
        }

        public bool IsBrushPanelVisible
        {
            get { return _isBrushPanelVisible; }
            private set
            {
                _isBrushPanelVisible = value;
                RaisePropertyChanged(nameof(IsBrushPanelVisible));
            }
        }

        /// <summary>
        /// Sends the mode to the model and then picks the cursor: Plus for PAINT, Minus for ERASER.
        /// Any other value keeps the current cursor, but the notification is raised anyway.
        /// </summary>
        private void SetBrushMode(BrushModeEnum brushMode)
        {
            _brushModel.SetBrushMode(brushMode);
            switch (brushMode)
            {
                case BrushModeEnum.PAINT:
                    CursorHotspot = HotspotType.Plus;
                    break;
                case BrushModeEnum.ERASER:
                    CursorHotspot = HotspotType.Minus;
                    break;
            }
            RaisePropertyChanged(nameof(CursorHotspot));
        }
        public bool IsMaskVisible
        {
            get { return _isMaskVisible; }
            set
            {
                // An unchanged value returns early, so mask reception is not restarted. A change
                // updates reception before the property notification.
                if (value == _isMaskVisible)
                    return;
                _isMaskVisible = value;
                UpdateMaskVisibility(_isMaskVisible);
                RaisePropertyChanged(nameof(IsMaskVisible));
            }
        }

        public double AvailableWidth
        {
            get { return _availableWidth; }
            set
            {
                if (_availableWidth != value)
                {
                    _availableWidth = value;
                    RaisePropertyChanged(nameof(AvailableWidth));
                }
            }
        }

        public double AvailableHeight
        {
            get { return _availableHeight; }
            set
            {
                if (_availableHeight != value)
                {
                    _availableHeight = value;
                    RaisePropertyChanged(nameof(AvailableHeight));
                }
            }
        }

        /// <summary>
        /// The setter raises no notification, so callers must raise CursorHotspot themselves, as
        /// SetBrushMode and Init do.
        /// </summary>
        public HotspotType CursorHotspot { get; private set; }

        /// <summary>
        /// Evaluated against the permission on each read. Init raises the notification once after
        /// construction.
        /// </summary>
        public bool IsFeatherDensityVisible => ApplicationHelper.Instance.IsEnabled(PermissionEnum.FeatherDensity);

        /// <summary>
        /// A new command is created on every read. Choosing a preset replaces SelectedOption with a
        /// clone of it.
        /// </summary>
        public ICommand SelectedItemChangedCommand => new DelegateCommand<BrushPresetViewModel>((newSelection) => SelectBrushPreset(newSelection));

        private DelegateCommand _clearMaskCommand;
        /// <summary>
        /// Created on first access and cached. CanExecute comes from the mediator command captured
        /// at that moment, which Init has already assigned. The execute body dereferences the
        /// current layout, so it expects a navigated document.
        /// </summary>
        public DelegateCommand ClearMaskCommand => _clearMaskCommand ?? (_clearMaskCommand = new DelegateCommand(
            () =>
            {
                _brushModel.ClearMask(_document.CurrentLayout.ID);
                RedrawMask();
            },
            _mediatorContainer.MaskCommands.ClearMask.CanExecute));

        private DelegateCommand _invertMaskCommand;
        public DelegateCommand InvertMaskCommand => _invertMaskCommand ?? (_invertMaskCommand = new DelegateCommand(
            () =>
            {
                _brushModel.InvertMask(_document.CurrentLayout.ID);
                RedrawMask();
            }, _mediatorContainer.MaskCommands.InvertMask.CanExecute));

        private DelegateCommand _fillMaskCommand;
        public DelegateCommand FillMaskCommand => _fillMaskCommand ?? (_fillMaskCommand = new DelegateCommand(
            () =>
            {
                _brushModel.FillMask(_document.CurrentLayout.ID);
                RedrawMask();
            }, _mediatorContainer.MaskCommands.FillMask.CanExecute));

        private DelegateCommand _copyMaskCommand;
        /// <summary>
        /// Enabled only when the current layout has a mask.
        /// </summary>
        public DelegateCommand CopyMaskCommand => _copyMaskCommand ?? (_copyMaskCommand =
            new DelegateCommand(() =>
            {
                _brushModel.CopyMask(_document.CurrentLayout.ID);
                RedrawMask();
            }, IsCanMaskCommandExecute));

        private DelegateCommand _pasteMaskCommand;
        /// <summary>
        /// Enabled while the model reports that pasting is possible.
        /// </summary>
        public DelegateCommand PasteMaskCommand => _pasteMaskCommand ?? (_pasteMaskCommand =
            new DelegateCommand(() =>
            {
                _brushModel.PasteMask(_document.CurrentLayout.ID);
                RedrawMask();
            }, _brushModel.CanPasteMask));

        /// <summary>
        /// A new command is created on every read; it toggles IsMaskVisible.
        /// </summary>
        public ICommand InvertMaskVisibilityCommand => new DelegateCommand(InvertMaskVisibility);

        private DelegateCommand _doneCommand;
        public DelegateCommand DoneCommand => _doneCommand ?? (_doneCommand = new DelegateCommand(DoneCommandExecute));

        private DelegateCommand _sizeChangedCommand;

        public DelegateCommand SizeChangedCommand => _sizeChangedCommand ?? (_sizeChangedCommand = new DelegateCommand(SizeChangedCommandExecute));

        /// <summary>
        /// Reception is restarted only while the mask is shown; a hidden mask needs no redraw.
        /// </summary>
        public void RedrawMask()
        {
            if (IsMaskVisible)
                _brushModel.StartReceiveMask();
        }

        private void Init()
        {
            _helper = new BrushSizeHelper();

            // This runs through the SelectedOption setter, so these starting values (Opacity 50,
            // Size 100, Softness 100) reach the model before any document is loaded. It relies on
            // _renderManager being set before Init.
            SelectBrushPreset(new BrushPresetViewModel { Image = null, Opacity = 50, Size = 100, Softness = 100 });
            CursorHotspot = HotspotType.Plus;
            RaisePropertyChanged(nameof(IsFeatherDensityVisible));
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            // Each assignment replaces the mediator's handler with this instance's method, so the
            // most recently constructed toolbar handles these commands. The softness commands get
            // no CanExecute here.
            _mediatorContainer.ModesCommands.DecreaseBrushSize.ActionExecute = DecreaseBrushSize;
            _mediatorContainer.ModesCommands.DecreaseBrushSize.FunctionCanExecute = CanDecreaseBrushSize;
            _mediatorContainer.ModesCommands.DecreaseBrushSoftness.ActionExecute = DecreaseBrushSoftness;
            _mediatorContainer.ModesCommands.DecreaseBrushOpacity.ActionExecute = DecreaseBrushOpacity;
            _mediatorContainer.ModesCommands.DecreaseBrushOpacity.FunctionCanExecute = CanDecreaseBrushOpacity;

            _mediatorContainer.ModesCommands.IncreaseBrushSize.ActionExecute = IncreaseBrushSize;
            _mediatorContainer.ModesCommands.IncreaseBrushSize.FunctionCanExecute = CanIncreaseBrushSize;
            _mediatorContainer.ModesCommands.IncreaseBrushSoftness.ActionExecute = IncreaseBrushSoftness;
            _mediatorContainer.ModesCommands.IncreaseBrushOpacity.ActionExecute = IncreaseBrushOpacity;
            _mediatorContainer.ModesCommands.IncreaseBrushOpacity.FunctionCanExecute = CanIncreaseBrushOpacity;

            _mediatorContainer.ModesCommands.ChangeBrushMode.ActionExecute = ChangeBrushMode;
            _mediatorContainer.ModesCommands.ChangeBrushMode.FunctionCanExecute = CanChangeBrushMode;

            _mediatorContainer.ModesCommands.BrushDone.ActionExecute = DoneCommandExecute;
            _mediatorContainer.MaskCommands.SwitchMaskVisibility.ActionExecute = SwtichShowHideMaskExecute;

        }

        private void SwtichShowHideMaskExecute()
        {
            // Flips visibility through the property, which starts or stops mask reception.
            IsMaskVisible = !IsMaskVisible;
        }

        private void ChangeBrushMode()
        {
            _brushModel.ChangeBrushMode();
        }

        private bool CanChangeBrushMode()
        {
            // False without a model or while the model has no document or brush service.
            return _brushModel != null && _brushModel.CanSetBrushMode();
        }

        private void DecreaseBrushSize()
        {
            // Steps the size by 12 through the helper. CanDecreaseBrushSize and
            // CanIncreaseBrushSize compare against the helper's minimum and maximum.
            SelectedOption.Size = _helper.DecreaseBrushSize(SelectedOption.Size, 12);
        }
        private bool CanDecreaseBrushSize()
        {
            return SelectedOption.Size > _helper.MinBrushSize;
        }

        private void IncreaseBrushSize()
        {
            SelectedOption.Size = _helper.IncreaseBrushSize(SelectedOption.Size, 12);
        }
        private bool CanIncreaseBrushSize()
        {
            return SelectedOption.Size < _helper.MaxBrushSize;
        }

        internal void ChangeBrushSize(int delta)
        {
            // Applies any delta through the helper's ChangeBrushSize.
            SelectedOption.Size = _helper.ChangeBrushSize(SelectedOption.Size, delta);
        }

        private void DecreaseBrushSoftness()
        {
            // Steps of 10 clamped at 0. For example, 7 becomes 0 and 50 becomes 40.
            if (SelectedOption.Softness <= 10)
            {
                SelectedOption.Softness = 0;
                return;
            }

            SelectedOption.Softness -= 10;
        }

        private void IncreaseBrushSoftness()
        {
            // Steps of 10 clamped at 100. For example, 95 becomes 100 and 50 becomes 60.
            if (SelectedOption.Softness >= 90)
            {
                SelectedOption.Softness = 100;
                return;
            }

            SelectedOption.Softness += 10;
        }

        private void DecreaseBrushOpacity()
        {
            // Steps of 1 clamped at 0. CanDecreaseBrushOpacity disables the command once 0 is
            // reached.
            if (SelectedOption.Opacity <= 1)
            {
                SelectedOption.Opacity = 0;
                return;
            }

            SelectedOption.Opacity -= 1;
        }

        private bool CanDecreaseBrushOpacity()
        {
            return SelectedOption.Opacity > 0;
        }

        private void IncreaseBrushOpacity()
        {
            // Steps of 1 clamped at 100. CanIncreaseBrushOpacity disables the command at 100.
            if (SelectedOption.Opacity >= 99)
            {
                SelectedOption.Opacity = 100;
                return;
            }

            SelectedOption.Opacity += 1;
        }

        private bool CanIncreaseBrushOpacity()
        {
            return SelectedOption.Opacity < 100;
        }


        private void OnLayoutChanged(ILayout layout)
        {
            // A null layout clears the shown name.
            SelectedLayoutName = layout?.Name;
        }

        private void OnScaleChanged(double obj)
        {
            // Brush settings are converted again with the render manager after each scale change.
            // Mask reception restarts if the mask is shown.
            UpdateBrushSettings();

            if (_isMaskVisible)
            {
                _brushModel.StartReceiveMask();
            }
        }

        private void UpdateMaskVisibility(bool maskVisibility)
        {
            if (_brushModel == null)
                return;

            // Listeners are notified first. Showing starts reception, and hiding stops it and then
            // raises UpdateMask.
            RaiseMaskVisibilityChanged(maskVisibility);

            if (maskVisibility)
            {
                _brushModel.StartReceiveMask();
            }
            else
            {
                _brushModel.StopReceiveMask();
                RaiseUpdateMask();
            }
        }

        private void SelectBrushPreset(BrushPresetViewModel newSelection)
        {
            // SelectedOption is set to the clone first, which already pushes its brush settings.
            // The handlers are then attached to that clone, so later edits push brush or mask
            // settings.
            SelectedOption = newSelection.Clone() as BrushPresetViewModel;
            SelectedOption.BrushSettingsChanged += UpdateBrushSettings;
            SelectedOption.MaskSettingsChanged += UpdateMaskSettings;
        }

        private void UpdateBrushSettings()
        {
            // The converted settings are stored by the model and applied to the document's brush
            // service when one exists.
            var brushSetting = SelectedOption.Model.ToMiplType(_renderManager);
            _brushModel.SetBrushSettings(brushSetting);
        }

        private void UpdateMaskSettings()
        {
            // Mask settings target the current layout's ID, so nothing is sent without a document
            // and a current layout.
            if (_document == null)
                return;
            if (_document.CurrentLayout == null)
                return;

            var maskSettingWrapper = SelectedOption.Model.MaskToMiplType();
            _brushModel.SetMaskSettings(_document.CurrentLayout.ID, maskSettingWrapper);
        }

        private void RaiseUpdateMask()
        {
            UpdateMask?.Invoke();
        }

        private void RaiseMaskVisibilityChanged(bool maskVisibility)
        {
            MaskVisibilityChanged?.Invoke(maskVisibility);
        }

        internal void OnNavigateTo(IImageDocument document)
        {
            // Both mask-change subscriptions are made before the null check, so they exist even
            // for a null document. The layout, show-mask and scale subscriptions are made only for
            // a real document. OnNavigateFrom removes all four tokens.
            _eventTokenLayerMaskChanged = _eventAggregator.GetEvent<LayerMaskChanged>().Subscribe(parameters =>
            {
                UpdateBrushMenuAvalaibility();
            });
            _eventTokenFilterMaskChanged = _eventAggregator.GetEvent<FilterMaskChanged>().Subscribe(parameters =>
            {
                UpdateBrushMenuAvalaibility();
            });
            if (document == null)
            {
                return;
            }

            _document = document;
            // Mode is set to Move and then to Brush so a change notification fires even when it
            // was already Brush.
            CurrentMaskMode = NavigationToViewEnum.Move;
            CurrentMaskMode = NavigationToViewEnum.Brush;
            _renderManager.ScaleChanged += OnScaleChanged;
            _eventTokenCurrentLayoutChanged = _eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnLayoutChanged);
            _eventTokenShowMask = _eventAggregator.GetEvent<ShowMask>().Subscribe(ShowMask);
            // Re-sends the current preset, shows the current layout name and resumes mask
            // reception if visible. Command availability is then refreshed for the new document.
            UpdateBrushSettings();
            OnLayoutChanged(_document?.CurrentLayout);

            if (_isMaskVisible)
            {
                _brushModel.StartReceiveMask();
            }
            UpdateBrushMenuAvalaibility();
        }

        private void UpdateBrushMenuAvalaibility()
        {
            // Re-evaluates CanExecute for the five mask commands. Reading each property creates
            // that command if it does not exist yet.
            FillMaskCommand.RaiseCanExecuteChanged();
            ClearMaskCommand.RaiseCanExecuteChanged();
            CopyMaskCommand.RaiseCanExecuteChanged();
            PasteMaskCommand.RaiseCanExecuteChanged();
            InvertMaskCommand.RaiseCanExecuteChanged();
        }

        private void ShowMask(bool isShow)
        {
            // Driven by the ShowMask event, through the property so that reception follows.
            IsMaskVisible = isShow;
        }

        private void InvertMaskVisibility()
        {
            IsMaskVisible = !IsMaskVisible;
        }

        internal void OnNavigateFrom()
        {
            _eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_eventTokenCurrentLayoutChanged);
            _eventAggregator.GetEvent<LayerMaskChanged>().Unsubscribe(_eventTokenLayerMaskChanged);
            _eventAggregator.GetEvent<FilterMaskChanged>().Unsubscribe(_eventTokenFilterMaskChanged);
            _eventAggregator.GetEvent<ShowMask>().Unsubscribe(_eventTokenShowMask);
            _renderManager.ScaleChanged -= OnScaleChanged;
        }

        private void DoneCommandExecute()
        {
            // Leaves brush editing by navigating to the Move module.
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
        }

        private void SizeChangedCommandExecute()
        {
            // Width 900 hides the panel and 901 shows it again. Each branch checks the current
            // state, so no redundant notifications are raised.
            if (AvailableWidth <= MinToolBarWidth && IsBrushPanelVisible)
            {
                IsBrushPanelVisible = false;
            }

            if (AvailableWidth > MinToolBarWidth && !IsBrushPanelVisible)
            {
                IsBrushPanelVisible = true;
            }
        }

        private void UpdateDrawMode(BrushModeEnum brushMode)
        {
            // Setting the property also sends the mode back to the model through SetBrushMode and
            // updates the cursor.
            switch (brushMode)
            {
                case BrushModeEnum.PAINT:
                    IsDrawMode = true;
                    break;
                case BrushModeEnum.ERASER:
                    IsEraseMode = true;
                    break;
            }
        }

        private bool IsCanMaskCommandExecute()
        {
            // True only when a document, its current layout and that layout's mask all exist.
            return _document?.CurrentLayout?.Mask != null;
        }
    }
}
