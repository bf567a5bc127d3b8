/*
 * Backs the erase toolbar: it keeps the brush size and the paint or erase mode and pushes each
 * change into the shared EraseModel. Size changes from bindings, mediator commands and mouse-wheel
 * deltas all go through the Size setter, which sends the new value to the model through
 * UpdateBrushSettings. Mode flags sent the brush mode to the model and pick the cursor hotspot.
 * The model's EraseModeChanged event comes back through UpdateDrawMode into the same flags. Erase
 * and clear actions redraw the mask by stopping and restarting mask reception.
 */
using Common.Cursors.Enums;
using Common.Erase.Models;
using Common.Infrastructure;
using Common.Infrastructure.Enums;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Modes;
using Common.MVVM;
using MiplWrapper;
using Prism.Commands;
using Prism.Events;
using System;
using System.Windows.Input;

namespace Common.Erase.ViewModels
{
    public class EraseToolbarViewModel : ObservableItem
    {
        #region Private

        private readonly IEventAggregator _eventAggregator;
        private int _size;
        private EraseModel _model;
        private BrushSizeHelper _helper;
        private bool _isDrawMode = true;
        private string _selectedLayoutName;
        private bool _isEraseMode;
        private DelegateCommand _eraseCommand;
        private DelegateCommand _doneCommand;

        #endregion

        #region Properties

        /// <summary>
        /// Returns early when the value is unchanged, so each real change raises one notification
        /// and makes one SetBrushSize call on the model.
        /// </summary>
        public int Size
        {
            get => _size;
            set
            {
                if (_size == value)
                {
                    return;
                }

                _size = value;
                RaisePropertyChanged(nameof(Size));
                UpdateBrushSettings();
            }
        }

        public string SelectedLayoutName
        {
            get => _selectedLayoutName;
            set
            {
                _selectedLayoutName = value;
                RaisePropertyChanged(nameof(SelectedLayoutName));
            }
        }

        /// <summary>
        /// Setting true sends PAINT to the model and sets the cursor. Setting false only stores the
        /// flag and notifies. Nothing here clears IsEraseMode.
        /// </summary>
        public bool IsDrawMode
        {
            get => _isDrawMode;
            set
            {
                _isDrawMode = value;
                if (value)
                {
                    SetBrushMode(BrushModeEnum.PAINT);
                }
                RaisePropertyChanged(nameof(IsDrawMode));
            }
        }

        /// <summary>
        /// Setting true sends ERASER to the model. Setting false only stores the flag, the same way
        /// as IsDrawMode.
        /// </summary>
        public bool IsEraseMode
        {
            get => _isEraseMode;
            set
            {
                _isEraseMode = value;
                if (value)
                {
                    SetBrushMode(BrushModeEnum.ERASER);
                }
                RaisePropertyChanged(nameof(IsEraseMode));
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read of the property builds a new command. Running it empties the model's mask and
        /// then restarts mask reception so the cleared state is shown.
        /// </summary>
        public ICommand ClearMaskCommand => new DelegateCommand(() =>
        {
            _model.ClearMask();
            RedrawMask();
        });

        public DelegateCommand EraseCommand
        {
            get { return _eraseCommand ?? (_eraseCommand = new DelegateCommand(EraseCommandExecute)); }
        }

        public DelegateCommand DoneCommand
        {
            get { return _doneCommand ?? (_doneCommand = new DelegateCommand(DoneCommandExecute)); }
        }

        #endregion

        public HotspotType CursorHotspot { get; private set; }

        public event Action UpdateMask;

        /// <summary>
        /// The model must be assigned before Init, because Init sets Size and the setter calls
        /// _model.SetBrushSize right away.
        /// </summary>
        public EraseToolbarViewModel(EraseModel brushModel)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _model = brushModel;
            _model.EraseModeChanged += UpdateDrawMode;

            Init();
        }

        /// <summary>
        /// Stop comes before start, so reception restarts from the model's current mask.
        /// </summary>
        public void RedrawMask()
        {
            _model.StopReceiveMask();
            _model.StartReceiveMask();
        }

        private void Init()
        {
            // Sizes run from 10 to 200. The starting size of 20 goes to the model through the Size
            // setter, and the Plus hotspot matches the default draw mode.
            _helper = new BrushSizeHelper(10, 200);
            SelectBrushSize(20);
            CursorHotspot = HotspotType.Plus;

            // Registers this instance's handlers on the shared mediator's erase commands, so
            // shortcuts and other callers reach this toolbar's size, mode and done actions.
            ICommonCommandMediatorContainer commandMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            commandMediator.ModesCommands.DecreaseBrushSizeErase.ActionExecute = DescreaseBrushSize;
            commandMediator.ModesCommands.IncreaseBrushSizeErase.ActionExecute = IncreaseBrushSize;
            commandMediator.ModesCommands.DecreaseBrushSizeErase.FunctionCanExecute = CanDescreaseBrushSize;
            commandMediator.ModesCommands.IncreaseBrushSizeErase.FunctionCanExecute = CanIncreaseBrushSize;
            commandMediator.ModesCommands.ChangeEraseMode.ActionExecute = ChangeEraseMode;
            commandMediator.ModesCommands.ChangeEraseMode.FunctionCanExecute = CanChangeEraseMode;
            commandMediator.ModesCommands.EraseDone.ActionExecute = DoneCommandExecute;
        }

        private void ChangeEraseMode() => _model?.ChangeEraseMode();

        private bool CanChangeEraseMode()
        {
            return _model != null && _model.CanSetEraseMode();
        }

        private void SelectBrushSize(int newSize)
        {
            Size = newSize;
        }

        private void IncreaseBrushSize()
        {
            // Steps by 12. Any limit to the range is left to BrushSizeHelper.
            Size = _helper.IncreaseBrushSize(Size, 12);
        }

        private void DescreaseBrushSize()
        {
            Size = _helper.DecreaseBrushSize(Size, 12);
        }

        private bool CanIncreaseBrushSize()
        {
            // Example: at Size 200, which is the maximum, the increase command cannot run.
            return Size < _helper.MaxBrushSize;
        }

        private bool CanDescreaseBrushSize()
        {
            return Size > _helper.MinBrushSize;
        }

        /// <summary>
        /// Called by EraseViewModel with a mouse-wheel delta that has already been divided by 10.
        /// </summary>
        internal void ChangeBrushSize(int delta)
        {
            Size = _helper.ChangeBrushSize(Size, delta);
        }

        internal void UpdateBrushSettings()
        {
            _model.SetBrushSize(_size);
        }

        private void RaiseUpdateMask()
        {
            UpdateMask?.Invoke();
        }

        /// <summary>
        /// Progress is shown while the model erases. The mask is redrawn after the await so the
        /// result appears before progress is hidden.
        /// </summary>
        private async void EraseCommandExecute()
        {
            _eventAggregator.GetEvent<ShowProgress>().Publish(new Infrastructure.DataModels.BlockingProgressInfo(Localizer.Helpers.TranslatorExtension.Translate("Erasing...")));
            await _model.EraseAsync();
            RedrawMask();
            _eventAggregator.GetEvent<HideProgress>().Publish();
        }

        private void DoneCommandExecute()
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
        }

        /// <summary>
        /// The model is updated first. Any mode other than PAINT or ERASER keeps the current
        /// hotspot, but a change is still raised.
        /// </summary>
        private void SetBrushMode(BrushModeEnum brushMode)
        {
            _model.SetBrushMode(brushMode);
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

        /// <summary>
        /// Handles mode changes that start in the model. Setting the matching flag to true calls
        /// SetBrushMode again with the same mode.
        /// </summary>
        private void UpdateDrawMode(BrushModeEnum brushMode)
        {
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
    }
}
