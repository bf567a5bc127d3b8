/*
 * Backs the orientation toolbar. It holds the horizontal shift, vertical shift, rotation, blend
 * distance and filter name shown on the toolbar. The model's *FromCoreSet and FilterNameChanged
 * events fill these values, but only between OnNavigateTo and OnNavigateFrom. The commands send
 * the current values back to the model as a preview or a committed update, reset the model, or
 * move on to the Move module.
 */
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Common.SetOrientation.Models;
using Prism.Commands;

namespace Common.SetOrientation.ViewModels
{
    public class ToolBarSetOrientationViewModel : ObservableItem
    {
        private double _horizontalShift;
        private double _verticalShift;
        private double _rotation;
        private double _blendDistance;
        private string _currentFilterName;

        /// <summary>
        /// This is the same model instance used by SetOrientationViewModel, so both view models
        /// receive the same core events.
        /// </summary>
        private readonly SetOrientationModel _setOrientationModel;

        public double HorizontalShift
        {
            get { return _horizontalShift; }
            set
            {
                // With doubles, NaN never equals itself, so assigning NaN raises a notification
                // every time.
                if (_horizontalShift != value)
                {
                    _horizontalShift = value;
                    RaisePropertyChanged();
                }
            }
        }

        public double VerticalShift
        {
            get { return _verticalShift; }
            set
            {
                if (_verticalShift != value)
                {
                    _verticalShift = value;
                    RaisePropertyChanged();
                }
            }
        }

        public double Rotation
        {
            get { return _rotation; }
            set
            {
                if (_rotation != value)
                {
                    _rotation = value;
                    RaisePropertyChanged();
                }
            }
        }

        public double BlendDistance
        {
            get { return _blendDistance; }
            set
            {
                if (_blendDistance != value)
                {
                    _blendDistance = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string CurrentFilterName
        {
            get { return _currentFilterName; }
            set
            {
                if (_currentFilterName != value)
                {
                    _currentFilterName = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Each command is created on first read and cached in its field.
        /// </summary>
        private DelegateCommand _setOrientationPreviewUpdatedCommand;
        private DelegateCommand _setOrientationUpdatedCommand;
        private DelegateCommand _doneCommand;
        private DelegateCommand _resetCommand;

        public DelegateCommand SetOrientationPreviewUpdatedCommand
        {
            get
            {
                return _setOrientationPreviewUpdatedCommand ?? (_setOrientationPreviewUpdatedCommand = new DelegateCommand(SetOrientationPreviewUpdatedCommandExecute));
            }
        }

        public DelegateCommand SetOrientationUpdatedCommand
        {
            get
            {
                return _setOrientationUpdatedCommand ?? (_setOrientationUpdatedCommand = new DelegateCommand(SetOrientationUpdatedCommandExecute));
            }
        }

        public DelegateCommand DoneCommand
        {
            get
            {
                return _doneCommand ?? (_doneCommand = new DelegateCommand(DoneCommandExecute));
            }
        }

        public DelegateCommand ResetCommand
        {
            get
            {
                return _resetCommand ?? (_resetCommand = new DelegateCommand(ResetCommandExecute));
            }
        }

        /// <summary>
        /// Called by SetOrientationViewModel.OnNavigateTo before the model navigates. Calling it
        /// twice without OnNavigateFrom attaches every handler twice.
        /// </summary>
        public void OnNavigateTo()
        {
            _setOrientationModel.OrientationFromCoreSet += OnOrientationFromCoreSet;
            _setOrientationModel.HorShiftFromCoreSet += OnHorShiftFromCoreSet;
            _setOrientationModel.VertShiftFromCoreSet += OnVertShiftFromCoreSet;
            _setOrientationModel.BlendFromCoreSet += OnBlendFromCoreSet;
            _setOrientationModel.RotationFromCoreSet += OnRotationFromCoreSet;
            _setOrientationModel.FilterNameChanged += OnFilterNameChanged;
        }

        /// <summary>
        /// Removes the handlers added in OnNavigateTo. A handler that was never added is skipped
        /// without error.
        /// </summary>
        public void OnNavigateFrom()
        {
            _setOrientationModel.OrientationFromCoreSet -= OnOrientationFromCoreSet;
            _setOrientationModel.HorShiftFromCoreSet -= OnHorShiftFromCoreSet;
            _setOrientationModel.VertShiftFromCoreSet -= OnVertShiftFromCoreSet;
            _setOrientationModel.BlendFromCoreSet -= OnBlendFromCoreSet;
            _setOrientationModel.RotationFromCoreSet -= OnRotationFromCoreSet;
            _setOrientationModel.FilterNameChanged -= OnFilterNameChanged;
        }

        /// <summary>
        /// A full update from the core writes all four values. Each setter notifies only when its
        /// value changes.
        /// </summary>
        private void OnOrientationFromCoreSet(double hShift, double vShift, double blend, double angle)
        {
            HorizontalShift = hShift;
            VerticalShift = vShift;
            BlendDistance = blend;
            Rotation = angle;
        }

        private void OnHorShiftFromCoreSet(double hShift)
        {
            HorizontalShift = hShift;
        }

        private void OnVertShiftFromCoreSet(double vShift)
        {
            VerticalShift = vShift;
        }

        private void OnBlendFromCoreSet(double blend)
        {
            BlendDistance = blend;
        }

        private void OnRotationFromCoreSet(double angle)
        {
            Rotation = angle;
        }

        public ToolBarSetOrientationViewModel(SetOrientationModel setOrientationModel)
        {
            // A null model fails here at construction time, not later when a command runs.
            _setOrientationModel = setOrientationModel ?? throw new NullReferenceException();
        }

        private void OnFilterNameChanged(string filterName)
        {
            CurrentFilterName = filterName;
        }

        /// <summary>
        /// Leaves this screen by navigating to the Move module. The NavigateFrom logic runs through
        /// whatever calls OnNavigateFrom.
        /// </summary>
        private void DoneCommandExecute()
        {
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
        }

        private void ResetCommandExecute()
        {
            _setOrientationModel.Reset();
        }

        /// <summary>
        /// Reads the backing fields, so the values sent are whatever the toolbar bindings last
        /// wrote. The argument order is horizontal shift, vertical shift, blend, rotation.
        /// </summary>
        private void SetOrientationPreviewUpdatedCommandExecute()
        {
            _setOrientationModel.PreviewUpdateOrientation(_horizontalShift, _verticalShift, _blendDistance, _rotation);
        }

        /// <summary>
        /// Same values as the preview command, but sent through UpdateOrientation to commit them.
        /// </summary>
        private void SetOrientationUpdatedCommandExecute()
        {
            _setOrientationModel.UpdateOrientation(_horizontalShift, _verticalShift, _blendDistance, _rotation);
        }
    }
}
