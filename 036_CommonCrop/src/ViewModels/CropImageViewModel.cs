/*
 * Drives a crop screen by keeping the crop frame's size, center, location, angle, ratio and
 * golden-ratio flag as bindable properties and passing changes both ways between a CropImageModel
 * and the ICrop control held in CropInstance. User edits arrive through the setters and go to the
 * model. The model answers through delegates wired in the constructor, which push ratio, size,
 * angle, flip-rotate and reset changes into CropInstance. LoadCropping, run by LoadedCommand,
 * gives the control the document's image and any saved crop, then records the starting adjustment,
 * and leaving the screen awaits the model's crop under a progress indicator. It also places a
 * small size read-out beside the mouse, shifted according to where on the frame the pointer is.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Crop.Models;
using Common.Crop.Views;
using Common.MVVM;
using Cropping.Enums;
using Cropping.Interfaces;
using Prism.Commands;
using Unity;
using MiplFlipRotateHelper = MiplWrapper.MiplFlipRotateHelper;
using ImageOrientationEnum = MiplWrapper.ImageOrientationEnum;
using CropAdjustment = Common.Core.DataModels.CropAdjustment;
using Common.Core.Models;
using System.Threading.Tasks;
using ICropAdjustment = Common.Core.Interfaces.ICropAdjustment;
using Common.Infrastructure.Logics;
using CropMode = Common.Infrastructure.DataModels.CropMode;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using FlipRotateHelper = Common.Core.Models.FlipRotateHelper;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Common.Crop.ViewModels
{
    /// <summary>
    /// Implements INavigateAwareAsync through OnNavigateTo and OnNavigateFromAsync, which hand the
    /// document and the exit over to the model.
    /// </summary>
    public class CropImageViewModel : ObservableItem, INavigateAwareAsync
    {
        /// <summary>
        /// Created in the constructor with callbacks into this class; several setters call into it,
        /// so it must exist before any property is set from outside.
        /// </summary>
        private CropImageModel _model;
        /// <summary>
        /// Adjustment captured at the end of LoadCropping and ResetCrop; the model reads it through
        /// GetInitialCropAdjustment, so it reflects the frame as it started, not as last edited.
        /// </summary>
        private CropAdjustment _initialCropAdjustment;
        private BitmapSource _image;
        private int _cropHeightInPixel;
        private int _cropWidthInPixel;
        private double _cropAngle;
        private double _imageAngle;
        /// <summary>
        /// True while the model reports a continuing angle change; CropAngleChanging then sends
        /// angles through the control's processing path instead of setting them outright.
        /// </summary>
        private bool _isAngleChanging;
        /// <summary>
        /// Set from the model's manipulation callback; it picks which offset table
        /// GetSizeViwerPosition uses.
        /// </summary>
        private bool _isDragRotating;
        private bool _isGoldenRatio;
        private ICrop _cropInstance;
        private Point _cropCenterInPixel;
        private Point _cropLocationInPixel;
        private CropRatioEnum _cropRatio;
        /// <summary>
        /// The custom ratio sides are read only when CropRatio changes; setting them alone reaches
        /// neither the model nor the control.
        /// </summary>
        private double _customRatioWidth;
        private double _customRatioHeight;
        private PointPositionEnum _currentPosition;
        private System.Windows.Point _currentMousePosition;
        /// <summary>
        /// Size of the read-out box, set to 123 by 27 in Init and used by GetSizeViwerPosition to
        /// shift the box off the mouse.
        /// </summary>
        private double _sizeViewerWidth;
        private double _sizeViewerHeight;
        private IRenderManager _renderManager;

        private DelegateCommand _loadedCommand;

        private FrameworkElement _toolbarView;
        public FrameworkElement ToolbarView
        {
            get => _toolbarView;
            set
            {
                if (!Equals(_toolbarView, value))
                {
                    _toolbarView = value;
                    RaisePropertyChanged(nameof(ToolbarView));
                }
            }
        }


        /// <summary>
        /// Nothing in this class assigns it, and the model callbacks that reach it do so without a
        /// null check, so it must be set before they fire.
        /// </summary>
        public ICrop CropInstance
        {
            get => _cropInstance;
            set
            {
                if (_cropInstance != value)
                {
                    _cropInstance = value;
                    RaisePropertyChanged(nameof(CropInstance));
                }
            }
        }

        public int CropHeightInPixel
        {
            get => _cropHeightInPixel;
            set
            {
                if (_cropHeightInPixel != value)
                {
                    _cropHeightInPixel = value;
                    RaisePropertyChanged(nameof(CropHeightInPixel));
                    // The model is told only when the value differs, so writing the same height
                    // again reaches neither the bindings nor the model.
                    _model.CropHeightChanged(CropHeightInPixel);
                }
            }
        }

        public int CropWidthInPixel
        {
            get => _cropWidthInPixel;
            set
            {
                if (_cropWidthInPixel != value)
                {
                    _cropWidthInPixel = value;
                    RaisePropertyChanged(nameof(CropWidthInPixel));
                    // Same rule as the height: only a real change goes to the model.
                    _model.CropWidthChanged(CropWidthInPixel);
                }
            }
        }

        public double CropAngle
        {
            get => _cropAngle;
            set
            {
                // Unlike ImageAngle, a change here is only raised to bindings and not passed to
                // the model; GetActualCropAdjustment reads it as the frame's angle.
                if (_cropAngle != value)
                {
                    _cropAngle = value;
                    RaisePropertyChanged(nameof(CropAngle));
                }
            }
        }

        public double ImageAngle
        {
            get => _imageAngle;
            set
            {
                if (_imageAngle != value)
                {
                    _imageAngle = value;
                    RaisePropertyChanged(nameof(ImageAngle));
                    // The image angle, not CropAngle, is what goes to the model.
                    _model.CropAngleChanged(ImageAngle);
                }
            }
        }

        public bool IsDragRotating 
        {
            get => _isDragRotating;
            set
            {
                if (_isDragRotating != value)
                {
                    _isDragRotating = value;
                    RaisePropertyChanged(nameof(IsDragRotating));
                }
            }
        }

        public bool IsGoldenRatio
        {
            get => _isGoldenRatio;
            set
            {
                if (_isGoldenRatio != value)
                {
                    _isGoldenRatio = value;
                    RaisePropertyChanged(nameof(IsGoldenRatio));
                    // When the change starts in the model, CropIsGoldenRatioChanged sets this
                    // property first, so the model is told the value it just reported; when the
                    // value already matches, the check skips that call.
                    _model.CropIsGoldenRatioChanged(IsGoldenRatio);
                }
            }
        }

        public Point CropCenterInPixel
        {
            get => _cropCenterInPixel;
            set
            {
                if (_cropCenterInPixel != value)
                {
                    _cropCenterInPixel = value;
                    RaisePropertyChanged(nameof(CropCenterInPixel));
                }
            }
        }

        public Point CropLocationInPixel
        {
            get => _cropLocationInPixel;
            set
            {
                if (_cropLocationInPixel != value)
                {
                    _cropLocationInPixel = value;
                    RaisePropertyChanged(nameof(CropLocationInPixel));
                }
            }
        }

        /// <summary>
        /// Private setter; only the no-crop branch of LoadCropping writes it.
        /// </summary>
        public BitmapSource Image
        {
            get => _image;
            private set
            {
                if (_image != value)
                {
                    _image = value;
                    RaisePropertyChanged(nameof(Image));
                }
            }
        }

        public CropRatioEnum CropRatio
        {
            get => _cropRatio;
            set
            {
                if (_cropRatio != value)
                {
                    _cropRatio = value;
                    RaisePropertyChanged(nameof(CropRatio));
                    // The mode is built from the current custom sides, so they must be set before
                    // the ratio for a Custom choice to carry them; e.g. width 3 and height 2 set
                    // first, then Custom, sends Mode_Custom with 3 and 2.
                    CropMode cropMode = new CropMode(GetCropModeChanged(CropRatio), CustomRatioWidth, CustomRatioHeight);

                    _model.CropModeChanged(cropMode);
                }
            }
        }

        public double CustomRatioWidth
        {
            get => _customRatioWidth;
            set
            {
                if (_customRatioWidth != value)
                {
                    _customRatioWidth = value;
                    RaisePropertyChanged(nameof(CustomRatioWidth));
                }
            }
        }

        public double CustomRatioHeight
        {
            get => _customRatioHeight;
            set
            {
                if (_customRatioHeight != value)
                {
                    _customRatioHeight = value;
                    RaisePropertyChanged(nameof(CustomRatioHeight));
                }
            }
        }

        public PointPositionEnum CurrentPosition 
        {
            get => _currentPosition;
            set 
            {
                if (_currentPosition != value)
                {
                    _currentPosition = value;
                    RaisePropertyChanged(nameof(CurrentPosition));
                    // Visibility is computed from CurrentPosition, so its change is raised here as
                    // well.
                    RaisePropertyChanged(nameof(SizeViewerVisibility));
                }
            }
        }

        public System.Windows.Point CurrentMousePosition
        {
            get => _currentMousePosition;
            set
            {
                if (_currentMousePosition != value)
                {
                    _currentMousePosition = value;
                    RaisePropertyChanged(nameof(CurrentMousePosition));
                    // The read-out's position is derived from the mouse, so it is raised again on
                    // each move.
                    RaisePropertyChanged(nameof(SizeViwerPosition));
                }
            }
        }

        public double SizeViewerWidth 
        {
            get => _sizeViewerWidth;
            set
            {
                if (_sizeViewerWidth != value)
                {
                    _sizeViewerWidth = value;
                    RaisePropertyChanged(nameof(SizeViewerWidth));
                }
            }
        }

        public double SizeViewerHeight
        {
            get => _sizeViewerHeight;
            set
            {
                if (_sizeViewerHeight != value)
                {
                    _sizeViewerHeight = value;
                    RaisePropertyChanged(nameof(SizeViewerHeight));
                }
            }
        }

        public Visibility SizeViewerVisibility
        {
            get
            {
                // Any position other than Outside shows the read-out.
                if (CurrentPosition != PointPositionEnum.Outside)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }


        public System.Windows.Point SizeViwerPosition
        {
            get
            {
                return GetSizeViwerPosition();
            }
        }

        public DelegateCommand LoadedCommand
        {
            get{
                // Created once on first read and reused, so every binding gets the same command.
                if (_loadedCommand == null)
                {
                    _loadedCommand = new DelegateCommand(LoadedCommandExecute);
                }
                return _loadedCommand;
            }
        }

        [InjectionConstructor]
        public CropImageViewModel(IRenderManager renderManager, ILayersManager layersManager, IUIController uiController)
        {
            _renderManager = renderManager;
            // Each delegate lets the model reach this view model: ratio, size, angle, flip-rotate
            // and reset changes go on to CropInstance, while the two getters let it read the
            // current and starting frame; the initial-adjustment lambda reads the field at call
            // time, so it returns whatever the last load or reset captured.
            _model = new CropImageModel(uiController, layersManager)
            {
                CropModeChanging = CropModeChanging,
                CropWidthChanging = CropWidthChanging,
                CropHeightChanging = CropHeightChanging,
                CropIsGoldenRatioChanging = CropIsGoldenRatioChanged,
                CropAngleChanging = CropAngleChanging,
                CropAngleIsChanging = CropAngleIsChanging,
                GetActualCropAdjustment = GetActualCropAdjustment,
                GetInitialCropAdjustment = () => _initialCropAdjustment,
                ResetCrop = ResetCrop,
                FlipRotateChanged = FlipRotateChanged,
                CropAngleManipulationChanged = OnCropAngleManipulationChanged
            };
            // Init only sets the toolbar, the starting ratio and the read-out size; CropInstance
            // is still null at this point.
            Init();
        }

        public void InitDefaultSettings()
        {
            _model.InitDefaultSettings();
        }


        private void Init()
        {
            var appid = ApplicationHelper.Instance.AppInfo.ApplicationID;
            // An application not listed here leaves ToolbarView null.
            switch (appid)
            {
                case ApplicationIDEnum.Aurora2018:
                    ToolbarView = new CropToolbarAuroraView();
                    break;
                case ApplicationIDEnum.Sydalin3:
                case ApplicationIDEnum.SydalinFlex:
                case ApplicationIDEnum.Sydalin4:
                    ToolbarView = new CropToolbarSydalinView();
                    break;
            }

            // Written to the field, so neither bindings nor the model hear of this starting Free
            // ratio.
            _cropRatio = CropRatioEnum.Free;
            SizeViewerWidth = 123;
            SizeViewerHeight = 27;
        }

        private void OnCropAngleManipulationChanged(bool isManipulate)
        {
            IsDragRotating = isManipulate;
        }

        private void FlipRotateChanged(FlipRotateInfo flipRotateInfo)
        {
            // Works on the image the control already holds, so only the difference from the last
            // state is applied to its pixels, while the reported size comes from the full
            // orientation applied to the stored image size.
            var image = CropInstance.GetSourceImage();
            var curImageSize = _model.GetImageDocument().ImageStorage.ImageInfo.ImageSize;

            var curImageOrientation = flipRotateInfo.GetImageOrientation();
            var flipRotateChanges = flipRotateInfo.FlipRotateDiff;
            var curCropAdj = GetActualCropAdjustment();
            var imageSize = MiplFlipRotateHelper.GetFlipRotateSize(curImageSize, curImageOrientation);
            var transformed = FlipRotateHelper.ApplyFlipRotateTransform(image, new FlipRotateInfo(flipRotateChanges));

            CropInstance.SetImage(transformed, imageSize);

            // The frame's size is carried through only the new difference, since it was measured
            // on the image as shown before this change.
            var newCropSize = MiplFlipRotateHelper.GetFlipRotateSize(curCropAdj.CropSize, flipRotateChanges);
            // The center is mapped against the image size before the change, because its
            // coordinates were taken in that space; the angle is passed on unchanged.
            var sizeBeforeTransofrm = FlipRotateHelper.GetSizeBeforeFlipRotate(imageSize, flipRotateChanges);
            var newCropCenter = MiplFlipRotateHelper.GetVisualPoint(curCropAdj.CropCenter, sizeBeforeTransofrm, flipRotateChanges);

            CropInstance.SetImageData(imageSize, newCropSize, curCropAdj.CropAngle, newCropCenter);

        }


        /// <summary>
        /// Maps the bound ratio to the model's mode; any value not listed falls back to Mode_1_1,
        /// the same result as Square.
        /// </summary>
        private CropModeEnum GetCropModeChanged(CropRatioEnum cropRatio)
        {
            switch (cropRatio)
            {
                case CropRatioEnum.Square:
                    return CropModeEnum.Mode_1_1;
                case CropRatioEnum.Free:
                    return CropModeEnum.Mode_Free;
                case CropRatioEnum.Custom:
                    return CropModeEnum.Mode_Custom;
                case CropRatioEnum.TenbyEight:
                    return CropModeEnum.TenbyEight;
                case CropRatioEnum.SevenbyFive:
                    return CropModeEnum.Mode_7_5;
                case CropRatioEnum.SixteenbyNine:
                    return CropModeEnum.Mode_16_9;
                case CropRatioEnum.THREEbyTWO:
                    return CropModeEnum.Mode_3_2;
                case CropRatioEnum.FOURbyFIVE:
                    return CropModeEnum.Mode_4_5;
                case CropRatioEnum.FOURbyTHREE:
                    return CropModeEnum.Mode_4_3;
                case CropRatioEnum.FIVEbyFOUR:
                    return CropModeEnum.Mode_5_4;
                case CropRatioEnum.SevenbyTEN:
                    return CropModeEnum.SevenbyTEN;
                case CropRatioEnum.FIVEbySEVEN:
                    return CropModeEnum.Mode_5_7;
                case CropRatioEnum.EIGHTbyTEN:
                    return CropModeEnum.EIGHTbyTEN;
                case CropRatioEnum.EIGHTbyTEN_Landscape:
                    return CropModeEnum.EIGHTbyTEN_Landscape;
                case CropRatioEnum.WIDTHbyTEN:
                    return CropModeEnum.WIDTHbyTEN;
                case CropRatioEnum.TEENbyTWELVE:
                    return CropModeEnum.TEENbyTWELVE;
                case CropRatioEnum.NineByTen:
                    return CropModeEnum.NineByTen;
                case CropRatioEnum.THREEbyFIVE:
                    return CropModeEnum.THREEbyFIVE;
                case CropRatioEnum.TwoByThree:
                    return CropModeEnum.Mode_2_3;
                case CropRatioEnum.SQUAREbyINCH:
                    return CropModeEnum.SQUAREbyINCH;
                case CropRatioEnum.FourByThree:
                    return CropModeEnum.FourByThree;
                case CropRatioEnum.FiveByTen:
                    return CropModeEnum.FiveByTen;
                case CropRatioEnum.Original:
                    return CropModeEnum.Mode_Original;
                default:
                    return CropModeEnum.Mode_1_1;
            }
        }

        /// <summary>
        /// Reverse of GetCropModeChanged for a mode coming from the model; a mode not listed keeps
        /// the Square starting value. The custom sides are passed along whatever the mode, and
        /// CropRatio itself is not updated here.
        /// </summary>
        private void CropModeChanging(CropMode cropMode)
        {
            var cropRatio = CropRatioEnum.Square;
            switch (cropMode.Mode)
            {
                case CropModeEnum.Mode_1_1:
                    cropRatio = CropRatioEnum.Square;
                    break;
                case CropModeEnum.Mode_Free:
                    cropRatio = CropRatioEnum.Free;
                    break;
                case CropModeEnum.Mode_Custom:
                    cropRatio = CropRatioEnum.Custom;
                    break;
                case CropModeEnum.TenbyEight:
                    cropRatio = CropRatioEnum.TenbyEight;
                    break;
                case CropModeEnum.Mode_7_5:
                    cropRatio = CropRatioEnum.SevenbyFive;
                    break;
                case CropModeEnum.Mode_16_9:
                    cropRatio = CropRatioEnum.SixteenbyNine;
                    break;
                case CropModeEnum.Mode_3_2:
                    cropRatio = CropRatioEnum.THREEbyTWO;
                    break;
                case CropModeEnum.Mode_4_5:
                    cropRatio = CropRatioEnum.FOURbyFIVE;
                    break;
                case CropModeEnum.Mode_4_3:
                    cropRatio = CropRatioEnum.FOURbyTHREE;
                    break;
                case CropModeEnum.Mode_5_4:
                    cropRatio = CropRatioEnum.FIVEbyFOUR;
                    break;
                case CropModeEnum.SevenbyTEN:
                    cropRatio = CropRatioEnum.SevenbyTEN;
                    break;
                case CropModeEnum.Mode_5_7:
                    cropRatio = CropRatioEnum.FIVEbySEVEN;
                    break;
                case CropModeEnum.EIGHTbyTEN:
                    cropRatio = CropRatioEnum.EIGHTbyTEN;
                    break;
                case CropModeEnum.EIGHTbyTEN_Landscape:
                    cropRatio = CropRatioEnum.EIGHTbyTEN_Landscape;
                    break;
                case CropModeEnum.WIDTHbyTEN:
                    cropRatio = CropRatioEnum.WIDTHbyTEN;
                    break;
                case CropModeEnum.TEENbyTWELVE:
                    cropRatio = CropRatioEnum.TEENbyTWELVE;
                    break;
                case CropModeEnum.NineByTen:
                    cropRatio = CropRatioEnum.NineByTen;
                    break;
                case CropModeEnum.THREEbyFIVE:
                    cropRatio = CropRatioEnum.THREEbyFIVE;
                    break;
                case CropModeEnum.Mode_2_3:
                    cropRatio = CropRatioEnum.TwoByThree;
                    break;
                case CropModeEnum.SQUAREbyINCH:
                    cropRatio = CropRatioEnum.SQUAREbyINCH;
                    break;
                case CropModeEnum.FourByThree:
                    cropRatio = CropRatioEnum.FourByThree;
                    break;
                case CropModeEnum.FiveByTen:
                    cropRatio = CropRatioEnum.FiveByTen;
                    break;
                case CropModeEnum.Mode_Original:
                    cropRatio = CropRatioEnum.Original;
                    break;
            }

            CropInstance.SetCropRatio(cropRatio, cropMode.CustomModeWidth, cropMode.CustomModeHeight);
        }

        private void CropAngleChanging(double angle)
        {
            // During a continuing change the angle goes through the processing path; a single
            // change sets it outright.
            if(_isAngleChanging)
            {
                CropInstance.SetImageAngleProcessing(angle);
            }
            else
            {
                CropInstance.SetImageAngle(angle);
            }
        }

        private void CropAngleIsChanging(bool isChanging)
        {
            // The flag is stored before the control is told, so angle updates arriving after this
            // call already take the matching path.
            _isAngleChanging = isChanging;
            CropInstance.SetIsRotating(_isAngleChanging);
        }

        private void CropWidthChanging(int width)
        {
            // Only the control is updated; CropWidthInPixel is not set here.
            CropInstance.SetCropPixelWidth(width);
        }

        private void CropHeightChanging(int height)
        {
            CropInstance.SetCropPixelHeight(height);
        }

        private void CropIsGoldenRatioChanged(bool isGoldenRatio)
        {
            IsGoldenRatio = isGoldenRatio;
            CropInstance.SetGoldenRatio(isGoldenRatio);
        }

        private CropAdjustment GetActualCropAdjustment()
        {
            // Built from this view model's properties, not read from the control, so it is only as
            // current as the last values written to them.
            CropAdjustment cropAdjustment = new CropAdjustment
            {
                CropAngle = CropAngle,
                CropCenter = CropCenterInPixel,
                CropSize = new Size(CropWidthInPixel, CropHeightInPixel),
                CropLocation = CropLocationInPixel
            };
            return cropAdjustment;
        }

        private void LoadedCommandExecute()
        {
            LoadCropping();
        }

        private void LoadCropping()
        {
            var imageDocument = _model.GetImageDocument();
            // Without a control or a document there is nothing to load, and _initialCropAdjustment
            // keeps its previous value.
            if (CropInstance == null || imageDocument == null)
            {
                return;
            }

            // The current rendered image is shown only when there is no saved crop.
            var image = _renderManager.GetImageCurrent().Image;
            ICropAdjustment curCropAdjustment = imageDocument.ImageStorage.CropAdjustment;

            // A document with no flip-rotate info is treated as the top-left orientation.
            var orientation = imageDocument.ImageStorage.FlipRotateInfo?.GetImageOrientation() ?? ImageOrientationEnum.ORIENT_TOPLEFT;

            if (curCropAdjustment != null)
            {
                // With a saved crop the control is given the uncropped image to draw the frame on;
                // Result waits for the model's task to finish, and if it yields nothing the
                // control keeps its current image.
                var imageWithoutCrop = _model.GetImageWithoutCrop().Result;
                if (imageWithoutCrop != null)
                {
                    CropInstance.UpdateImage(imageWithoutCrop.Image);
                }

                // Image size, crop size and crop center are all mapped through the orientation, so
                // the frame lands on the image as it is shown.
                CropInstance.SetImageData(MiplFlipRotateHelper.GetFlipRotateSize(imageDocument.ImageStorage.ImageInfo.ImageSize, orientation),
                MiplFlipRotateHelper.GetFlipRotateSize(curCropAdjustment.CropSize, orientation), curCropAdjustment.CropAngle,
                MiplFlipRotateHelper.GetVisualPoint(curCropAdjustment.CropCenter, imageDocument.ImageStorage.ImageInfo.ImageSize, orientation));
            }
            else
            {
                Image = image;
                CropInstance.SetImage(image, MiplFlipRotateHelper.GetFlipRotateSize(imageDocument.ImageStorage.ImageInfo.ImageSize, orientation));
            }

            // Recorded last, from the properties as they stand after the control has received its
            // data.
            _initialCropAdjustment = GetActualCropAdjustment();
        }

        /// <summary>
        /// With no adjustment the frame takes its largest size; otherwise it stands where the
        /// adjustment puts it, on the image as it is shown, and is taken as the initial adjustment
        /// again: the frame rounds its figures anew, so a fractional frame may come back a pixel
        /// off, and leaving must still find no change.
        /// </summary>
        private void ResetCrop(CropAdjustment cropAdjustment)
        {
            if (cropAdjustment == null)
            {
                CropInstance.ResetImageData();
                return;
            }

            // Here only the image size is mapped through the orientation; the adjustment's size
            // and center are passed as given.
            var imageDocument = _model.GetImageDocument();
            var orientation = imageDocument.ImageStorage.FlipRotateInfo?.GetImageOrientation() ?? ImageOrientationEnum.ORIENT_TOPLEFT;
            CropInstance.SetImageData(MiplFlipRotateHelper.GetFlipRotateSize(imageDocument.ImageStorage.ImageInfo.ImageSize, orientation),
                cropAdjustment.CropSize, cropAdjustment.CropAngle, cropAdjustment.CropCenter);
            _initialCropAdjustment = GetActualCropAdjustment();
        }

        private Size GetImagePixelSize(BitmapSource image)
        {
            return new Size(image.PixelWidth, image.PixelHeight);
        }

        public void OnNavigateTo(IImageDocument document)
        {
            // Only the model is told; loading into the control happens in LoadCropping.
            _model.NavigateTo(document);
        }

        public async Task OnNavigateFromAsync()
        {
            // The progress indicator is shown before the crop is awaited and hidden after it.
            _model.RaiseShowCropProgress();
            try
            {
                await _model.CropImage();
            }
            catch (OperationCanceledException) 
            {
            }
            // A cancelled crop is swallowed, so the progress is still hidden and the model still
            // leaves the document.
            _model.RaiseHideCropProgress();
           _model.NavigateFrom();
        }

        /// <summary>
        /// Adds to the mouse position an offset chosen by the hit position, with a second table
        /// while the frame is being drag-rotated; positions not listed, such as Outside, add
        /// nothing. With the 123 by 27 box from Init, TopLeft gives (13.5, 13.5) when not rotating
        /// and (27, 0) when rotating, while TopRight gives (-136.5, 13.5), moving the box left and
        /// down from that corner.
        /// </summary>
        private System.Windows.Point GetSizeViwerPosition()
        {
            System.Windows.Point offsetInside;

            if (!IsDragRotating)
            {
                switch (CurrentPosition)
                {
                    case PointPositionEnum.TopLeft:
                        offsetInside = new System.Windows.Point(SizeViewerHeight / 2, SizeViewerHeight / 2);
                        break;
                    case PointPositionEnum.TopMiddle:
                        offsetInside = new System.Windows.Point(-SizeViewerWidth / 2, SizeViewerHeight / 2);
                        break;
                    case PointPositionEnum.TopRight:
                        offsetInside = new System.Windows.Point(-SizeViewerWidth - SizeViewerHeight / 2, SizeViewerHeight / 2);
                        break;
                    case PointPositionEnum.MiddleLeft:
                        offsetInside = new System.Windows.Point(-SizeViewerWidth - SizeViewerHeight / 2, -SizeViewerHeight / 2);
                        break;
                    case PointPositionEnum.BottomRight:
                        // Bottom positions lift the box by one and a half heights, -40.5 for a
                        // height of 27, so its lower edge ends 13.5 above the mouse.
                        offsetInside = new System.Windows.Point(-SizeViewerWidth - SizeViewerHeight / 2, -SizeViewerHeight * 1.5);
                        break;
                    case PointPositionEnum.BottomMiddle:
                        offsetInside = new System.Windows.Point(-SizeViewerWidth / 2, -SizeViewerHeight * 1.5);
                        break;
                    case PointPositionEnum.BottomLeft:
                        offsetInside = new System.Windows.Point(SizeViewerHeight / 2, -SizeViewerHeight * 1.5);
                        break;
                    case PointPositionEnum.MiddleRight:
                        offsetInside = new System.Windows.Point(SizeViewerHeight / 2, -SizeViewerHeight / 2);
                        break;
                    default:
                        offsetInside = new System.Windows.Point(0, 0);
                        break;
                }
            }
            else
            {
                switch (CurrentPosition)
                {
                    case PointPositionEnum.TopLeft:
                        offsetInside = new System.Windows.Point(SizeViewerHeight, 0);
                        break;
                    case PointPositionEnum.TopMiddle:
                        offsetInside = new System.Windows.Point(-SizeViewerWidth / 2 + SizeViewerHeight / 2, 0);
                        break;
                    case PointPositionEnum.TopRight:
                        offsetInside = new System.Windows.Point(-SizeViewerWidth, 0);
                        break;
                    case PointPositionEnum.MiddleLeft:
                        offsetInside = new System.Windows.Point(-SizeViewerWidth - SizeViewerHeight / 2, -SizeViewerHeight);
                        break;
                    case PointPositionEnum.BottomRight:
                        // While rotating, bottom positions lift the box by two heights, -54 for a
                        // height of 27.
                        offsetInside = new System.Windows.Point(-SizeViewerWidth, -SizeViewerHeight * 2);
                        break;
                    case PointPositionEnum.BottomMiddle:
                        offsetInside = new System.Windows.Point(-SizeViewerWidth / 2 + SizeViewerHeight / 2, -SizeViewerHeight * 2);
                        break;
                    case PointPositionEnum.BottomLeft:
                        offsetInside = new System.Windows.Point(SizeViewerHeight, -SizeViewerHeight * 2);
                        break;
                    case PointPositionEnum.MiddleRight:
                        offsetInside = new System.Windows.Point(SizeViewerHeight, -SizeViewerHeight);
                        break;
                    default:
                        offsetInside = new System.Windows.Point(0, 0);
                        break;
                }
            }
            // Point is a value type, so Offset changes only this copy and CurrentMousePosition
            // keeps its value.
            System.Windows.Point temp = CurrentMousePosition;
            temp.Offset(offsetInside.X, offsetInside.Y);
            System.Windows.Point finalPosition = temp;
            return finalPosition;
        }
    }
}
