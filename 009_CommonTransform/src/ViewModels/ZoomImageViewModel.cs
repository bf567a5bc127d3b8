/*
 * Backs the zoom panel of the transform view. It owns a ZoomImageModel and a PartImageModel built
 * on the same render manager, and turns their notifications into bindable properties that raise
 * change notification only when a value actually changes. LoadControlSettings attaches this object
 * to both models before loading them, and ResetControlSettings detaches it before unloading. The
 * view's size arrives through AvailableWidth, AvailableHeight and the size-changed command, and
 * mouse wheel input zooms around the pointer. A grid size change from the zoom side is forwarded
 * to the part model, which re-reads the part size and hides the part images until a matching
 * original image arrives.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Common.MVVM.Helper;
using Common.Transform.Models;
using Prism.Commands;
using Point = System.Windows.Point;
using Common.Infrastructure.Models;

namespace Common.Transform.ViewModels
{
    public class ZoomImageViewModel : ObservableItem
    {
        private readonly ZoomImageModel _zoomImageModel;
        /// <summary>
        /// Both models are created here from the same render manager, so their lifetime follows
        /// this view model.
        /// </summary>
        private readonly PartImageModel _partImageModel;

        #region Events

        /// <summary>
        /// Re-raised after PartImageActualWidth and PartImageActualHeight are updated, so a handler
        /// reading those properties sees the new size.
        /// </summary>
        public event Action<Size> PartImageSizeChanged;

        #endregion Events
        
        #region Properties
        private ZoomModeEnum _zoomMode;
        private Point _zoomPosition;
        private double _partImageActualWidth;
        private double _partImageActualHeight;
        private double _availableWidth;
        private double _availableHeight;
        private double _scale;
        private BitmapSource _partOriginalImage;
        private BitmapSource _partImage;
        private bool _isZoomImagesVisible;
        private SolidColorBrush _backgroundColor;

        #endregion Properties

        /// <summary>
        /// Set from the part model; turning it off also clears PartOriginalImage.
        /// </summary>
        public bool IsZoomImagesVisible
        {
            get => _isZoomImagesVisible;
            set
            {
                if (_isZoomImagesVisible != value)
                {
                    _isZoomImagesVisible = value;
                    RaisePropertyChanged(nameof(IsZoomImagesVisible));
                }
            }
        }

        public SolidColorBrush BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                // Reference comparison: a new brush with the same colour still raises a change.
                if (_backgroundColor != value)
                {
                    _backgroundColor = value;
                    RaisePropertyChanged(nameof(BackgroundColor));
                }
            }
        }

        #region Get && Set

        public double PartImageActualWidth
        {
            get => _partImageActualWidth;
            set
            {
                if (_partImageActualWidth != value)
                {
                    _partImageActualWidth = value;
                    RaisePropertyChanged(nameof(PartImageActualWidth));
                }
            }
        }

        public double PartImageActualHeight
        {
            get => _partImageActualHeight;
            set
            {
                if (_partImageActualHeight != value)
                {
                    _partImageActualHeight = value;
                    RaisePropertyChanged(nameof(PartImageActualHeight));
                }
            }
        }

        /// <summary>
        /// Read back by OnGetSizeView as the view size for both models; nothing in this class
        /// writes it, so its value comes from outside.
        /// </summary>
        public double AvailableWidth
        {
            get => _availableWidth;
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
            get => _availableHeight;
            set
            {
                if (_availableHeight != value)
                {
                    _availableHeight = value;
                    RaisePropertyChanged(nameof(AvailableHeight));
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

        public Point ZoomPosition
        {
            get => _zoomPosition;
            set
            {
                if (_zoomPosition != value)
                {
                    _zoomPosition = value;
                    RaisePropertyChanged(nameof(ZoomPosition));
                }
            }
        }

        /// <summary>
        /// Exact double comparison, so any different scale, however small the step, is raised.
        /// </summary>
        public double Scale
        {
            get => _scale;
            set
            {
                if (_scale != value)
                {
                    _scale = value;
                    RaisePropertyChanged(nameof(Scale));
                }
            }
        }

        /// <summary>
        /// Null whenever the part images are hidden. It is set only when the render manager's
        /// original-zoom image matches the visible rectangle.
        /// </summary>
        public BitmapSource PartOriginalImage
        {
            get => _partOriginalImage;
            set
            {
                if (_partOriginalImage != value)
                {
                    _partOriginalImage = value;
                    RaisePropertyChanged(nameof(PartOriginalImage));
                }
            }
        }

        public BitmapSource PartImage
        {
            get => _partImage;
            set
            {
                if (_partImage != value)
                {
                    _partImage = value;
                    RaisePropertyChanged(nameof(PartImage));
                }
            }
        }

        #endregion Get && Set

        #region Commands

        private DelegateCommand _sizeChangedCommand;
        /// <summary>
        /// Each command is created on first access and then reused, so bindings always get the same
        /// instance.
        /// </summary>
        public DelegateCommand SizeChangedCommand => _sizeChangedCommand ?? (_sizeChangedCommand = new DelegateCommand(SizeChangedCommandExecute));

        private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonDownCommand;
        public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonDownCommand => _mouseLeftButtonDownCommand ?? (_mouseLeftButtonDownCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonDownCommandExecute));

        private DelegateCommand<MouseButtonEventArgs> _mouseLeftButtonUpCommand;
        public DelegateCommand<MouseButtonEventArgs> MouseLeftButtonUpCommand => _mouseLeftButtonUpCommand ?? (_mouseLeftButtonUpCommand = new DelegateCommand<MouseButtonEventArgs>(MouseLeftButtonUpCommandExecute));

        private DelegateCommand<MouseEventArgs> _mouseMoveCommand;
        public DelegateCommand<MouseEventArgs> MouseMoveCommand => _mouseMoveCommand ?? (_mouseMoveCommand = new DelegateCommand<MouseEventArgs>(MouseMoveCommandExecute));

        private DelegateCommand<MouseEventArgs> _mouseEnterCommand;
        public DelegateCommand<MouseEventArgs> MouseEnterCommand => _mouseEnterCommand ?? (_mouseEnterCommand = new DelegateCommand<MouseEventArgs>(MouseEnterCommandExecute));

        private DelegateCommand<MouseEventArgs> _mouseLeaveCommand;
        public DelegateCommand<MouseEventArgs> MouseLeaveCommand => _mouseLeaveCommand ?? (_mouseLeaveCommand = new DelegateCommand<MouseEventArgs>(MouseLeaveCommandExecute));

        private DelegateCommand<MouseWheelEventArgs> _mouseWheelCommand;
        public DelegateCommand<MouseWheelEventArgs> MouseWheelCommand => _mouseWheelCommand ?? (_mouseWheelCommand = new DelegateCommand<MouseWheelEventArgs>(MouseWheelCommandExecute));

        #endregion Commands

        public ZoomImageViewModel(IRenderManager renderManager)
        {
            _zoomImageModel = new ZoomImageModel(renderManager);
            _partImageModel = new PartImageModel(renderManager);
        }

        public void LoadControlSettings(IImageDocument document)
        {
            // Subscribe must come first. ZoomImageModel.LoadModel calls GetSizeView directly and
            // replays the current zoom state, and PartImageModel.LoadModel raises visibility and
            // size. Without the handlers and the size delegate in place, those calls throw or go
            // unheard.
            Subscribe();
            _zoomImageModel.LoadModel(document.ImageStorage.ImageState);
            _partImageModel.LoadModel(document);
        }

        public void ResetControlSettings()
        {
            // Reverse of LoadControlSettings: this object is detached from both models, then the
            // models detach from the render manager.
            Unsubscribe();
            _zoomImageModel.UnloadModel();
            _partImageModel.UnloadModel();
        }

        private void Subscribe()
        {
            // Zoom Model
            _zoomImageModel.ZoomModeChanged += OnZoomModeChanged;
            _zoomImageModel.ZoomScaleChanged += OnZoomScaleChanged;
            _zoomImageModel.ZoomPositionChanged += OnZoomPositionChanged;
            // The zoom model exposes events, so handlers are added with += and removed in
            // Unsubscribe with the same method groups.
            _zoomImageModel.BackgroundColorChanged += BackgroundColorChanged;
            _zoomImageModel.ImagesGridSizeChanged += OnImagesGridSizeChanged;
            _zoomImageModel.GetSizeView = OnGetSizeView;
            // Part Model
            _partImageModel.ImageOriginalChanged = OnImageOriginalChanged;
            // The part model uses delegate fields, so assignment replaces any earlier handler and
            // Unsubscribe clears them with null.
            _partImageModel.PartImageSizeChanged = OnPartImageSizeChanged;
            _partImageModel.PartImagesVisibleChanged = OnPartImagesVisibleChanged;
            _partImageModel.GetSizeView = OnGetSizeView;

            // Takes the current colour from settings now; later changes arrive through
            // BackgroundColorChanged.
            BackgroundColor = _zoomImageModel.GetSelectedColor();
        }

        private void Unsubscribe()
        {
            // Zoom Model
            _zoomImageModel.ZoomModeChanged -= OnZoomModeChanged;
            _zoomImageModel.ZoomScaleChanged -= OnZoomScaleChanged;
            _zoomImageModel.ZoomPositionChanged -= OnZoomPositionChanged;
            _zoomImageModel.BackgroundColorChanged -= BackgroundColorChanged;
            _zoomImageModel.ImagesGridSizeChanged -= OnImagesGridSizeChanged;
            _zoomImageModel.GetSizeView = null;
            // Part Model
            _partImageModel.ImageOriginalChanged = null;
            _partImageModel.PartImageSizeChanged = null;
            _partImageModel.PartImagesVisibleChanged = null;
            _partImageModel.GetSizeView = null;
        }


        #region Action Handlers

        private void BackgroundColorChanged(SolidColorBrush color)
        {
            BackgroundColor = color;
        }

        private void OnPartImageSizeChanged(Size size)
        {
            // Width and height are set separately, so each raises its own change notification.
            PartImageActualWidth = size.Width;
            PartImageActualHeight = size.Height;

            PartImageSizeChanged?.Invoke(size);
        }

        private void OnImageOriginalChanged(BitmapSource image)
        {
            PartOriginalImage = image;
        }

        private void OnZoomModeChanged(ZoomModeEnum zoomMode)
        {
            ZoomMode = zoomMode;
        }

        private void OnZoomScaleChanged(double scale)
        {
            Scale = scale;
        }

        private void OnZoomPositionChanged(Point newPosition)
        {
            ZoomPosition = newPosition;
        }

        #endregion Action Handlers

        #region Command Actions

        private void MouseLeftButtonDownCommandExecute(MouseButtonEventArgs args)
        {

        }

        private void MouseLeftButtonUpCommandExecute(MouseButtonEventArgs args)
        {
        }

        private void MouseMoveCommandExecute(MouseEventArgs args)
        {
        }

        private void MouseEnterCommandExecute(MouseEventArgs args)
        {
        }

        private void MouseLeaveCommandExecute(MouseEventArgs args)
        {
        }

        private void MouseWheelCommandExecute(MouseWheelEventArgs args)
        {
            ZoomToPoint(args);
        }

        public void ZoomToPoint(MouseWheelEventArgs args)
        {
            var sourceElement = args.Source as FrameworkElement;
            // The position is measured against the element UIHelper.FindParent returns for the
            // name ViewboxTransformGrid, or against the element that raised the wheel event when
            // that lookup yields null.
            var parentElement = UIHelper.FindParent(sourceElement, "ViewboxTransformGrid");
            if (parentElement == null)
            {
                parentElement = sourceElement;
            }
            // GetPosition gives the pointer in that element's coordinates, e.g. (40, 25) for a
            // pointer 40 units right of and 25 below its top-left corner.
            var position = args.GetPosition(parentElement);
            _zoomImageModel.ZoomScaleToPointChange(args.Delta, position);
        }

        private void SizeChangedCommandExecute()
        {
            // Uses the stored AvailableWidth and AvailableHeight rather than an argument, so the
            // command sends whatever those properties hold when it fires.
            var size = OnGetSizeView();

            _zoomImageModel.GridSizeChanged(size);
        }

        private Size OnGetSizeView()
        {
            // Both start at 0, giving a 0 by 0 Size before the view reports one; that is not
            // Size.Empty, so ZoomImageModel still pushes it as the grid size.
            return new Size(AvailableWidth, AvailableHeight);
        }

        #endregion Command Actions

        private void OnPartImagesVisibleChanged(bool isVisible)
        {
            IsZoomImagesVisible = isVisible;
            // Hiding also sets the original image back to null, so nothing stays bound while the
            // part images are hidden.
            if (!IsZoomImagesVisible)
            {
                OnImageOriginalChanged(null);
            }
        }

        /// <summary>
        /// Ends the image move through the part model, which also hides the part images.
        /// </summary>
        private void StopMoveImage()
        {
            _partImageModel.ImageStopChange();
        }

        private void StartMoveImage()
        {
            _partImageModel.ImageStartChange();
        }

        /// <summary>
        /// A grid size change from the render manager becomes a part size refresh and a stopped
        /// move, which hides the part images.
        /// </summary>
        private void OnImagesGridSizeChanged(Size size)
        {
            _partImageModel.GridSizeChanged(size);
        }
    }
}
