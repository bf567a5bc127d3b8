/*
 * Exposes the state a GL image view binds to: current and original images, size, orientation, grid
 * lines, processing flag, mask flags and popup flags. It keeps that state in step with a
 * GLImageModel. The constructor builds the image model plus zoom and compare-visibility child view
 * models on one render manager. LoadControlSettings stores the settings, subscribes to the model's
 * change events, flips UpdateControlTrigger and loads the children and the model.
 * ResetControlSettings unloads them, flips ClearMaskTrigger and unsubscribes. ShowPopupCommand
 * decides from a mouse button event whether the color popup opens.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Native;
using Common.Core.DataModels;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.GLImageView.Models;
using Common.GLImageView.UserControls;
using Common.GLImageView.Views;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.Helper;
using Common.Plugin;
using Common.Settings;
using MiplWrapper;
using Prism.Commands;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using Size = System.Drawing.Size;
using Common.Infrastructure.ApplicationEnvironment;
using Unity;

namespace Common.GLImageView.ViewModels
{
    /// <summary>
    /// GLImage view model.
    /// </summary>
    /// <seealso cref="Common.Core.Interfaces.ImageView.IImageViewModel" />
    public class GLImageViewModel : ObservableItem, IImageViewModel
    {
        private const double MinCompareSideShift = 86.0;
        
        private ICompareVisibilityViewModel _compareVisibilityViewModel;
        private IZoomImageViewModel _zoomImageViewModel;
        private bool _isColorPopupVisible;
        private bool _isPopupVisible;
        private IControlSettings _controlSettings;
        private ImageVary _glImageOriginal;
        private bool _isGridLinesVisible;
        private ImageOrientationEnum _imageOrientation;
        private ImageVary _glImage;
        private double _imageWidth;
        private double _imageHeight;
        private bool _isImageProcessingNow;
        private Size _imageSize;
        private GLImageModel _imageModel;
        private bool _updateControlTrigger;
        private bool _clearMaskTrigger;
        /// <summary>
        /// Created in Init; while subscribed, its processing events drive IsImageProcessingNow.
        /// </summary>
        private ProcessingStateModel _processingStateModel;
        private DelegateCommand<MouseButtonEventArgs> _showPopupCommand;
        private ImageVary _partImageZoom;
        private bool _isMaskVisible;
        private bool _isFillEmptyMask;

        public GLImageViewModel(IRenderManager renderManager, IDispatcher dispatcher)
        {
            // The color list is built inside dispatcher.Invoke, with a lambda that calls Translate
            // on each value passed to it.
            dispatcher.Invoke(() =>
            {
                BackgroundColorList = new BackgroundColorList(x => x.Translate());
            });

            // All three collaborators share the render manager passed in here.
            _imageModel = new GLImageModel(renderManager);
            _zoomImageViewModel = new ZoomImageViewModel(renderManager);
            _compareVisibilityViewModel = new CompareVisibilityViewModel(renderManager);

            // Init must run after _imageModel exists, because it assigns a callback on that model.
            Init();
        }

        /// <summary>Gets or sets a value indicating whether this instance is color popup visible.</summary>
        /// <value>
        /// <c>true</c> if this instance is color popup visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsColorPopupVisible
        {
            get => _isColorPopupVisible;

            set
            {
                if (_isColorPopupVisible != value)
                {
                    _isColorPopupVisible = value;
                    RaisePropertyChanged(nameof(IsColorPopupVisible));
                }
            }
        }

        /// <summary>Gets or sets a value indicating whether this instance is popup visible.</summary>
        /// <value>
        /// <c>true</c> if this instance is popup visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsPopupVisible
        {
            get => _isPopupVisible;

            set
            {
                if (_isPopupVisible != value)
                {
                    _isPopupVisible = value;
                    RaisePropertyChanged(nameof(IsPopupVisible));
                }
            }
        }

        /// <summary>Gets or sets a value indicating whether [grid lines visible].</summary>
        /// <value>
        /// <c>true</c> if [grid lines visible]; otherwise, <c>false</c>.
        /// </value>
        public bool IsGridLinesVisible
        {
            get => _isGridLinesVisible;
            set
            {
                if (_isGridLinesVisible != value)
                {
                    _isGridLinesVisible = value;
                    RaisePropertyChanged(nameof(IsGridLinesVisible));
                }
            }
        }

        /// <summary>Gets or sets the image orientation.</summary>
        /// <value>
        /// The image orientation.
        /// </value>
        public ImageOrientationEnum ImageOrientation
        {
            get => _imageOrientation;

            set
            {
                if (_imageOrientation != value)
                {
                    _imageOrientation = value;
                    RaisePropertyChanged(nameof(ImageOrientation));
                }
            }
        }

        /// <summary>Gets or sets the size of the image.</summary>
        /// <value>
        /// The size of the image.
        /// </value>
        public Size ImageSize
        {
            get => _imageSize;

            set
            {
                // System.Drawing.Size compares by value, so assigning an equal size raises no
                // notification.
                if (_imageSize != value)
                {
                    _imageSize = value;
                    RaisePropertyChanged(nameof(ImageSize));
                }
            }
        }

        /// <summary>Gets or sets the width of the image.</summary>
        /// <value>
        /// The width of the image.
        /// </value>
        public double ImageWidth
        {
            get => _imageWidth;

            set
            {
                if (_imageWidth != value)
                {
                    _imageWidth = value;
                    RaisePropertyChanged(nameof(ImageWidth));
                }
            }
        }

        /// <summary>Gets or sets the height of the image.</summary>
        /// <value>
        /// The height of the image.
        /// </value>
        public double ImageHeight
        {
            get => _imageHeight;

            set
            {
                if (_imageHeight != value)
                {
                    _imageHeight = value;
                    RaisePropertyChanged(nameof(ImageHeight));
                }
            }
        }

        /// <summary>Gets or sets the gl image original.</summary>
        /// <value>
        /// The gl image original.
        /// </value>
        public ImageVary GLImageOriginal
        {
            get => _glImageOriginal;

            set
            {
                if (_glImageOriginal != value)
                {
                    _glImageOriginal = value;
                    RaisePropertyChanged(nameof(GLImageOriginal));
                }
            }
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        public ImageVary GLImage
        {
            get => _glImage;

            set
            {
                if (_glImage != value)
                {
                    _glImage = value;
                    RaisePropertyChanged(nameof(GLImage));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the image is being processed now.
        /// </summary>
        public bool IsImageProcessingNow
        {
            get => _isImageProcessingNow;

            set
            {
                if (_isImageProcessingNow != value)
                {
                    _isImageProcessingNow = value;
                    RaisePropertyChanged(nameof(IsImageProcessingNow));
                }
            }
        }

        /// <summary>
        /// Gets or sets the CompareVisibilityViewModel
        /// </summary>
        public ICompareVisibilityViewModel CompareVisibilityViewModel
        {
            get => _compareVisibilityViewModel;

            set
            {
                if (_compareVisibilityViewModel != value)
                {
                    _compareVisibilityViewModel = value;
                    RaisePropertyChanged(nameof(CompareVisibilityViewModel));
                }
            }
        }

        public IZoomImageViewModel ZoomImageViewModel
        {
            get => _zoomImageViewModel;

            set
            {
                if (_zoomImageViewModel != value)
                {
                    _zoomImageViewModel = value;
                    RaisePropertyChanged(nameof(ZoomImageViewModel));
                }
            }
        }

        /// <summary>
        /// Its true or false value means nothing; it is flipped on each load so that
        /// PropertyChanged always fires and bindings react to the change itself.
        /// </summary>
        public bool UpdateControlTrigger
        {
            get => _updateControlTrigger;

            set
            {
                if (_updateControlTrigger != value)
                {
                    _updateControlTrigger = value;
                    RaisePropertyChanged(nameof(UpdateControlTrigger));
                }
            }
        }

        /// <summary>
        /// Триггер очистки маски
        /// </summary>
        public bool ClearMaskTrigger
        {
            get => _clearMaskTrigger;

            set
            {
                if (_clearMaskTrigger != value)
                {
                    _clearMaskTrigger = value;
                    RaisePropertyChanged(nameof(ClearMaskTrigger));
                }
            }
        }

        public ImageVary PartImageZoom
        {
            get => _partImageZoom;

            set
            {
                if (_partImageZoom != value)
                {
                    _partImageZoom = value;
                    RaisePropertyChanged(nameof(PartImageZoom));
                }
            }
        }

        public IControlSettings ControlSettings
        {
            get => _controlSettings;
            set
            {
                if (_controlSettings != value)
                {
                    _controlSettings = value;
                    RaisePropertyChanged(nameof(ControlSettings));
                }
            }
        }

        /// <summary>
        /// Gets background tile brush list
        /// </summary>
        public BackgroundColorList BackgroundColorList { get; private set; }

        /// <summary>Gets the show popup command.</summary>
        /// <value>
        /// The show popup command.
        /// </value>
        public DelegateCommand<MouseButtonEventArgs> ShowPopupCommand =>
            _showPopupCommand ?? (_showPopupCommand = new DelegateCommand<MouseButtonEventArgs>(OnShowPopup));

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        public BitmapSource Image
        {
            // Always returns null and discards assignments; image content for this view flows
            // through GLImage and GLImageOriginal.
            get => null;
            set { }
        }

        /// <summary>
        /// Gets the original image.
        /// </summary>
        /// <value>
        /// The original image.
        /// </value>
        public BitmapSource OriginalImage
        {
            get => null;
            set { }
        }

        /// <summary>
        /// Gets the writable image.
        /// </summary>
        /// <value>
        /// The writable image.
        /// </value>
        public BitmapSource WritableImage
        {
            get => null;
            set { }
        }

        public bool IsMaskVisible
        {
            get => _isMaskVisible;

            set
            {
                if (_isMaskVisible != value)
                {
                    _isMaskVisible = value;
                    RaisePropertyChanged(nameof(IsMaskVisible));
                }
            }
        }

        public bool IsFillEmptyMask
        {
            get => _isFillEmptyMask;

            set
            {
                if (_isFillEmptyMask != value)
                {
                    _isFillEmptyMask = value;
                    RaisePropertyChanged(nameof(IsFillEmptyMask));
                }
            }
        }

        public void LoadControlSettings(IControlSettings controlSettings)
        {
            // ControlSettings is stored before the null check in SetUpDocumentAndSettings, so a
            // null argument clears the property but leaves subscriptions, children and the model
            // untouched.
            ControlSettings = controlSettings;
            SetUpDocumentAndSettings(controlSettings);
        }

        private void SetUpDocumentAndSettings(IControlSettings controlSettings)
        {
            if (controlSettings == null)
                return;

            // Subscribing before _imageModel.LoadModel means any change events the model raises
            // while loading are already routed to the bound properties.
            Subscribe();

            // Flipped rather than set, so bindings are notified on every load whatever the
            // previous value was.
            UpdateControlTrigger = !UpdateControlTrigger;

            _zoomImageViewModel.LoadControlSettings(controlSettings);
            _compareVisibilityViewModel.LoadControlSettings(controlSettings);
            _imageModel.LoadModel();
        }

        public void ResetControlSettings()
        {
            // The image model is unloaded before the children are reset and before the handlers
            // are detached, so any events it raises while unloading still update the bound
            // properties.
            _imageModel.UnloadModel();
            _zoomImageViewModel.ResetControlSettings();
            _compareVisibilityViewModel.ResetControlSettings();
            // Toggled like UpdateControlTrigger, so every reset notifies the mask bindings
            // regardless of the current value.
            ClearMaskTrigger = !ClearMaskTrigger;
            Unsubscribe();
        }

        private void Init()
        {
            // Assigned with = rather than +=, so this is the model's only content-changed
            // callback. Unsubscribe never touches it, so it stays in place across loads and
            // resets.
            _imageModel.DocumentContentChanged = OnDocumentContentChanged;
            _processingStateModel = new ProcessingStateModel();
            // Written to the field directly, so no PropertyChanged is raised during construction.
            _isGridLinesVisible = false;
        }

        private void OnDocumentContentChanged()
        {
            _zoomImageViewModel.SetCurrentValues();
        }

        private void Subscribe()
        {
            _imageModel.ImageCurrentChanged += OnImageCurrentChanged;
            _imageModel.ImageOriginalChanged += OnImageOriginalChanged;
            // A single-callback delegate, assigned rather than added; Unsubscribe detaches it by
            // setting it to null.
            _imageModel.ImageSizeChanged = ImageSizeChanged;
            _imageModel.ImageOrientationChanged += OnImageOrientationChanged;
            _imageModel.GridLinesVisibilityChanged += OnGridLinesVisibilityChanged;

            _processingStateModel.ImageProcessingStateChanged += OnImageProcessingStateChanged;
        }

        private void OnGridLinesVisibilityChanged(bool isGridLinesVisible)
        {
            IsGridLinesVisible = isGridLinesVisible;
        }

        private void Unsubscribe()
        {
            _imageModel.ImageCurrentChanged -= OnImageCurrentChanged;
            _imageModel.ImageOriginalChanged -= OnImageOriginalChanged;
            _imageModel.ImageOrientationChanged -= OnImageOrientationChanged;
            _imageModel.ImageSizeChanged = null;

            _processingStateModel.ImageProcessingStateChanged -= OnImageProcessingStateChanged;
            
            _imageModel.GridLinesVisibilityChanged -= OnGridLinesVisibilityChanged;
        }

        private void ImageSizeChanged(Size size)
        {
            // Width and height are updated before ImageSize, so a binding reacting to ImageSize
            // already sees matching values. Example: a 1920x1080 size sets ImageWidth to 1920,
            // then ImageHeight to 1080, then ImageSize.
            ImageWidth = size.Width;
            ImageHeight = size.Height;
            ImageSize = size;
        }

        private void OnImageOrientationChanged(ImageOrientationEnum imageOrientation)
        {
            ImageOrientation = imageOrientation;
        }

        private void OnImageCurrentChanged(ImageVary image)
        {
            GLImage = image;
        }

        private void OnImageOriginalChanged(ImageVary image)
        {
            GLImageOriginal = image;
        }

        private void OnImageProcessingStateChanged(bool isProcessing)
        {
            IsImageProcessingNow = isProcessing;
        }
        
        /// <summary>
        /// Walks up from the event source to the nearest UserControl, then finds the GLImageControl
        /// below it and hit-tests at the click position in that control's coordinates. Any missing
        /// step yields false.
        /// </summary>
        private bool IsClickOverImage(MouseButtonEventArgs args)
        {
            bool result = false;

            var ucParent = UIHelper.FindParent<UserControl>(args.Source as DependencyObject);
            if (ucParent != null)
            {
                var gl = UIHelper.FindChild<GLImageControl>(ucParent);
                if (gl != null)
                {
                    // VisualTreeHelper.HitTest returns null when nothing in the control's visual
                    // subtree lies under the point, so only a click on rendered content counts as
                    // over the image.
                    result = VisualTreeHelper.HitTest(gl, args.GetPosition(gl)) != null;
                }
            }

            return result;
        }

        private void OnShowPopup(MouseButtonEventArgs args)
        {
            // In plugin mode the popup opens for any click. Otherwise it opens only for clicks off
            // the image. Example: outside plugin mode, a click on the margin beside the image
            // fails the hit test, so IsClickOverImage is false and the popup opens.
            bool showInPlugin = PluginManager.Instance.IsPluginMode;
            IsColorPopupVisible = showInPlugin || !IsClickOverImage(args);
            // The event is marked handled only when the popup opens, so clicks on the image still
            // reach other handlers.
            args.Handled      = IsColorPopupVisible;
        }
    }
}
