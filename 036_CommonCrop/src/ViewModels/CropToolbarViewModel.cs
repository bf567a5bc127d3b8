/*
 * Crop toolbar view model that exposes bindable mode, size, ratio, angle and golden-ratio state,
 * with commands that push user edits into a CropToolbarModel created in Init. The model reports
 * changes back through delegates assigned in Init, and these set the same properties, so the bound
 * controls follow changes made elsewhere. Init also registers the done, rotate and reset actions
 * with the shared command mediator. Mode choices pass through SetCropMode, which may open the
 * custom aspect dialog. _isCropModeAutoChange keeps the view model's own mode updates from being
 * treated as user choices, and _cropModePrevious lets a cancelled dialog go back to the last
 * confirmed mode.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common.Crop.Models;
using Common.Crop.Views;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Prism.Commands;

namespace Common.Crop.ViewModels
{
    internal class CropToolbarViewModel : ObservableItem
    {
        private CropToolbarModel _model;
        /// <summary>
        /// True only while the CropMode setter raises PropertyChanged. CropModeCommandExecute then
        /// ignores any command the binding fires in response.
        /// </summary>
        private bool _isCropModeAutoChange;
        private bool _isCropEnable;
        private bool _isCropModePopupEnable;
        private bool _isAnglePopupEnable;
        /// <summary>
        /// Sent to the model by AngleChangingCommand.
        /// </summary>
        private bool _isAngleChanging;
        private bool _isFocusedTrigger;
        private bool _isLockCropSize;
        private int _cropWidth;
        private int _cropHeight;
        private double _cropRatioWidth;
        private double _cropRatioHeight;
        private double _angle;
        private bool _isGoldenRatio;

        private List<CropModeEnum> _cropModesList;
        private CropModeEnum _cropMode;
        /// <summary>
        /// The last mode confirmed by the model (or set in Init); restored when the custom aspect
        /// dialog is cancelled.
        /// </summary>
        private CropModeEnum _cropModePrevious;

        private DelegateCommand _cropCommand;
        private DelegateCommand _cancelCropCommand;
        private DelegateCommand _resetCropCommand;
        private DelegateCommand<CropModeEnum?> _cropModeCommand;
        private DelegateCommand _cropWidthUpdatedCommand;
        private DelegateCommand _cropHeightUpdatedCommand;
        private DelegateCommand _angleUpdateCommand;
        private DelegateCommand _angleChangingCommand;
        private DelegateCommand _lockCropModeCommand;
        private DelegateCommand<bool?> _angleManipulationCommand;

        /// <summary>
        /// Like most setters here, it raises PropertyChanged only when the value actually changes,
        /// so assigning the same value sends no notification.
        /// </summary>
        public bool IsAnglePopupEnable
        {
            get => _isAnglePopupEnable;
            set
            {
                if (_isAnglePopupEnable != value)
                {
                    _isAnglePopupEnable = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsAngleChanging
        {
            get => _isAngleChanging;
            set
            {
                if (_isAngleChanging != value)
                {
                    _isAngleChanging = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsCropModePopupEnable
        {
            get => _isCropModePopupEnable;
            set
            {
                if (_isCropModePopupEnable != value)
                {
                    _isCropModePopupEnable = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsFocusedTrigger
        {
            get => _isFocusedTrigger;
            set
            {
                if (_isFocusedTrigger != value)
                {
                    _isFocusedTrigger = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Setting Angle does not inform the model; only AngleUpdatedCommand and RotateAngle send
        /// the value on.
        /// </summary>
        public double Angle
        {
            get => _angle;
            set
            {
                if (_angle != value)
                {
                    _angle = value;

                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// These bounds are the limits RotateAngle clamps to.
        /// </summary>
        public double MinAngle => -45.0;

        public double MaxAngle => 45.0;

        public int CropWidth
        {
            get => _cropWidth;
            set
            {
                if (_cropWidth != value)
                {
                    _cropWidth = value;
                    RaisePropertyChanged();
                }
            }
        }

        public int CropHeight
        {
            get => _cropHeight;
            set
            {
                if (_cropHeight != value)
                {
                    _cropHeight = value;
                    RaisePropertyChanged();
                }
            }
        }

        public double CropRatioWidth
        {
            get => _cropRatioWidth;
            set
            {
                if (_cropRatioWidth != value)
                {
                    _cropRatioWidth = value;
                    RaisePropertyChanged();
                }
            }
        }

        public double CropRatioHeight
        {
            get => _cropRatioHeight;
            set
            {
                if (_cropRatioHeight != value)
                {
                    _cropRatioHeight = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The auto-change flag wraps the notification so that a bound mode selector echoing the
        /// new value is ignored. Any mode other than Mode_Free locks the size: Mode_16_9 gives
        /// IsLockCropSize true, and Mode_Free gives false.
        /// </summary>
        public CropModeEnum CropMode
        {
            get => _cropMode;
            set
            {
                if (_cropMode != value)
                {
                    _cropMode = value;

                    _isCropModeAutoChange = true;
                    RaisePropertyChanged();
                    _isCropModeAutoChange = false;
                    IsLockCropSize = CropMode != CropModeEnum.Mode_Free;
                }
            }
        }

        public bool IsLockCropSize
        {
            get => _isLockCropSize;
            set
            {
                if (_isLockCropSize != value)
                {
                    _isLockCropSize = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsCropEnable
        {
            get => _isCropEnable;
            set
            {
                if (_isCropEnable != value)
                {
                    _isCropEnable = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one forwards the new value to the model. A value the
        /// model reports through CropIsGoldenRatioChanged is forwarded back once as well, and the
        /// equality check stops any further repeats of the same value.
        /// </summary>
        public bool IsGoldenRatio
        {
            get => _isGoldenRatio;
            set
            {
                if (_isGoldenRatio != value)
                {
                    _isGoldenRatio = value;
                    RaisePropertyChanged();
                    _model.CropIsGoldenRatioChanging(IsGoldenRatio);
                }
            }
        }

        public List<CropModeEnum> CropModesList
        {
            get => _cropModesList;
            set
            {
                if (_cropModesList != value)
                {
                    _cropModesList = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Each command is created lazily on first access and then reused.
        /// </summary>
        public DelegateCommand<CropModeEnum?> CropModeCommand =>
            _cropModeCommand ?? (_cropModeCommand = new DelegateCommand<CropModeEnum?>(CropModeCommandExecute));

        public DelegateCommand AngleChangingCommand =>
            _angleChangingCommand ??
            (_angleChangingCommand = new DelegateCommand(AngleChangingCommandExecute));

        public DelegateCommand LockCropModeCommand =>
            _lockCropModeCommand ??
            (_lockCropModeCommand = new DelegateCommand(LockCropModeCommandExecute));

        public DelegateCommand AngleUpdatedCommand =>
            _angleUpdateCommand ?? (_angleUpdateCommand = new DelegateCommand(AngleUpdatedCommandExecute));

        public DelegateCommand CropWidthUpdatedCommand =>
            _cropWidthUpdatedCommand ??
            (_cropWidthUpdatedCommand = new DelegateCommand(CropWidthUpdatedCommandExecute));

        public DelegateCommand CropHeightUpdatedCommand =>
            _cropHeightUpdatedCommand ??
            (_cropHeightUpdatedCommand = new DelegateCommand(CropHeightUpdatedCommandExecute));

        public DelegateCommand CropCommand =>
            _cropCommand ?? (_cropCommand = new DelegateCommand(CropCommandExecute));

        public DelegateCommand CancelCropCommand =>
            _cancelCropCommand ?? (_cancelCropCommand = new DelegateCommand(CancelCropCommandExecute));

        public DelegateCommand ResetCropCommand =>
            _resetCropCommand ?? (_resetCropCommand = new DelegateCommand(ResetCropCommandExecute));

        public DelegateCommand<bool?> AngleManipulationCommand =>
            _angleManipulationCommand ??
            (_angleManipulationCommand = new DelegateCommand<bool?>(AngleManipulationCommandExecute));

        /// <summary>
        /// Sends the currently bound Angle, which may already have been clamped by RotateAngle.
        /// </summary>
        public void AngleUpdatedCommandExecute()
        {
            _model.AngleChanging(Angle);
        }

        public void CropHeightUpdatedCommandExecute()
        {
            _model.CropHeightChanging(CropHeight);
        }

        public void CropWidthUpdatedCommandExecute()
        {
            _model.CropWidthChanging(CropWidth);
        }

        public CropToolbarViewModel()
        {
            Init();
        }

        private void Init()
        {
            // _model is created before any property that uses it is set; of the setters here, only
            // IsGoldenRatio's touches the model.
            IsCropEnable = true;

            _model = new CropToolbarModel
            {
                AngleChanged = AngleChanged,
                CropModeChanged = CropModeChanged,
                CropWidthChanged = CropWidthChanged,
                CropHeightChanged = CropHeightChanged,
                CropEnabledChanged = CropEnabledChanged,
                PopupClosed = PopupClosed,
                CropIsGoldenRatioChanged = CropIsGoldenRatioChanged,
            };

            CropRatioWidth = 1;
            CropRatioHeight = 1;
            // Because Mode_Original is not Mode_Free, this also sets IsLockCropSize to true. The
            // previous mode starts out equal to it.
            CropMode = CropModeEnum.Mode_Original;
            _cropModePrevious = CropMode;
            CropModesList = new List<CropModeEnum>
            {
                CropModeEnum.Mode_Free,
                CropModeEnum.Mode_Original,
                CropModeEnum.Mode_1_1,
                CropModeEnum.Mode_16_9,
                CropModeEnum.Mode_5_4,
                CropModeEnum.Mode_4_3,
                CropModeEnum.Mode_3_2,
                CropModeEnum.Ratio5x3,
                CropModeEnum.Ratio8x5,
                CropModeEnum.Ratio6x7,
                CropModeEnum.Mode_5_7,
                CropModeEnum.Mode_4_5,
                CropModeEnum.EIGHTbyTEN,
                CropModeEnum.TenbyEight,
                CropModeEnum.THREEbyFIVE,
                CropModeEnum.Ratio5x8,
                CropModeEnum.Mode_2_3,
                CropModeEnum.Mode_3_2,
                CropModeEnum.Mode_3_4,
                CropModeEnum.Mode_4_3,
                CropModeEnum.Width4Inch,
                CropModeEnum.Width5Inch,
                CropModeEnum.Mode_Custom
            };

            // Lets commands from outside this toolbar finish the crop, step the angle or reset the
            // frame through the same methods the buttons use.
            var mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            mediator.ModesCommands.CropDone.ActionExecute = CropCommandExecute;
            mediator.ModesCommands.CropRotate.ActionExecute = RotateAngle;
            mediator.ModesCommands.ResetCropControl.ActionExecute = ResetCropCommandExecute;
        }

        /// <summary>
        /// Adds the step, then clamps it to the range. For example, Angle 40 with delta 10 gives
        /// 50, min(50,45) gives 45, and max(45,-45) keeps 45; the clamped value is then sent to the
        /// model.
        /// </summary>
        private void RotateAngle(double delta)
        {
            var newAngle = Angle + delta;
            newAngle = Math.Min(newAngle, MaxAngle);
            newAngle = Math.Max(newAngle, MinAngle);
            Angle = newAngle;
            AngleUpdatedCommandExecute();
        }

        /// <summary>
        /// Done only switches to the Move view; nothing is sent to the model here.
        /// </summary>
        private void CropCommandExecute()
        {
            Infrastructure.Logics.NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
        }

        /// <summary>
        /// The frame goes back to the one the tool opened with, so leaving finds no change and
        /// cancels the crop.
        /// </summary>
        private void CancelCropCommandExecute()
        {
            _model.CropReset(true);
            Infrastructure.Logics.NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
        }

        /// <summary>
        /// Calls CropReset with no argument and stays in the crop tool.
        /// </summary>
        private void ResetCropCommandExecute()
        {
            _model.CropReset();
        }

        /// <summary>
        /// A null parameter from the binding is ignored.
        /// </summary>
        private void AngleManipulationCommandExecute(bool? isManipulate)
        {
            if (isManipulate != null)
            {
                _model.CropAngleManipulationChanged((bool)isManipulate);
            }
        }

        private void AngleChangingCommandExecute()
        {
            _model.IsAngleChanging(_isAngleChanging);
        }

        /// <summary>
        /// Toggles the lock: a locked size switches to Mode_Free, and an unlocked one switches to
        /// Mode_Custom. The silent default means Custom opens no dialog here and sends NaN width
        /// and height.
        /// </summary>
        private void LockCropModeCommandExecute()
        {
            CropModeEnum mode = IsLockCropSize ? CropModeEnum.Mode_Free : CropModeEnum.Mode_Custom;
            SetCropMode(mode);
        }

        /// <summary>
        /// Ignores commands raised while the CropMode setter is notifying, as well as null
        /// parameters. User choices are not silent, so picking Custom opens the dialog.
        /// </summary>
        private void CropModeCommandExecute(CropModeEnum? cropMode)
        {
            if (_isCropModeAutoChange)
            {
                return;
            }

            if (!cropMode.HasValue)
            {
                return;
            }

            SetCropMode(cropMode.Value, false);
        }

        /// <summary>
        /// Choosing the current mode again does nothing, except for Custom, which can be chosen
        /// again to enter a new ratio. NaN width and height mean that no custom ratio is supplied.
        /// </summary>
        private void SetCropMode(CropModeEnum cropMode, bool isSilent = true)
        {
            if (cropMode == CropMode && cropMode != CropModeEnum.Mode_Custom)
            {
                return;
            }

            double width = double.NaN;
            double height = double.NaN;

            if (cropMode == CropModeEnum.Mode_Custom && !isSilent)
            {
                // The dialog binds to this view model, so it edits CropRatioWidth and
                // CropRatioHeight directly.
                var cropCustomAspectView = new CropCustomAspectView
                {
                    DataContext = this,
                    Owner = Application.Current.MainWindow
                };

                var isOk = cropCustomAspectView.ShowDialog();
                // A closed or cancelled dialog (null or false) sets CropMode back to the last
                // confirmed mode and sends nothing to the model.
                if (isOk == null || !(bool)isOk)
                {
                    CropMode = _cropModePrevious;
                    return;
                }

                width = CropRatioWidth;
                height = CropRatioHeight;
            }

            var cropModeStruct = new CropMode(cropMode, width, height);
            // CropMode itself is not changed here; it updates only when the model calls back
            // through CropModeChanged.
            _model.CropModeChanging(cropModeStruct);
        }

        private void PopupClosed()
        {
            IsCropModePopupEnable = false;
            IsAnglePopupEnable = false;
        }

        private void CropEnabledChanged(bool isEnable)
        {
            IsCropEnable = isEnable;
        }

        /// <summary>
        /// Records the confirmed mode as the previous one, so a later cancelled custom dialog
        /// returns to it.
        /// </summary>
        private void CropModeChanged(CropMode cropMode)
        {
            CropMode = cropMode.Mode;

            _cropModePrevious = CropMode;
        }

        private void AngleChanged(double angle)
        {
            Angle = angle;
        }

        private void CropWidthChanged(int width)
        {
            CropWidth = width;
        }

        private void CropHeightChanged(int height)
        {
            CropHeight = height;
        }

        private void CropIsGoldenRatioChanged(bool isGoldenRatio)
        {
            IsGoldenRatio = isGoldenRatio;
        }
    }
}
