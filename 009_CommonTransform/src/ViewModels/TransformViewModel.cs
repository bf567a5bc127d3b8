using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Common.Transform.Models;
using Prism.Commands;
using Size = System.Windows.Size;

namespace Common.Transform.ViewModels
{
    /// <summary>
    /// Drives the transform step of the current layer: the frame control edits the matrix, the
    /// toolbar commands flip, lock and reset it, and leaving the step applies the last matrix.
    /// </summary>
    public class TransformViewModel : ObservableItem, INavigateAwareAsync
    {
        private readonly TransformModel _model;
        private Matrix _transform = Matrix.Identity;
        private BitmapSource _foregroundImage;
        private BitmapSource _backgroundImage;
        private bool _isLockSize;
        private Size _viewboxSize;
        private Size _textureSize;

        private DelegateCommand _flipHorizontalCommand;
        private DelegateCommand _flipVerticalCommand;
        private DelegateCommand _lockSizeCommand;
        private DelegateCommand _resetCommand;

        public TransformViewModel(IRenderManager renderManager, ILayersManager layersManager)
        {
            _model = new TransformModel(renderManager, layersManager);
            ZoomImageViewModel = new ZoomImageViewModel(renderManager);

            _model.TransformMatrixUpdated += matrix => Transform = matrix;
            _model.ForegroundImageUpdated += image => ForegroundImage = image;
            _model.BackgroundImageUpdated += image => BackgroundImage = image;
            _model.IsLockChanged += isLocked => IsLockSize = isLocked;
            _model.FlipHorizontal += () => Flip(-1, 1);
            _model.FlipVertical += () => Flip(1, -1);
            // Done leaves the step for the main view; leaving applies the matrix.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands.TransformDone.ActionExecute =
                () => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Move);
        }

        public ZoomImageViewModel ZoomImageViewModel { get; }

        /// <summary>
        /// Written back by the frame control when a drag ends; every new value is kept by the
        /// model for ApplyLastMatrix.
        /// </summary>
        public Matrix Transform
        {
            get => _transform;
            set
            {
                if (_transform != value)
                {
                    _transform = value;
                    RaisePropertyChanged(nameof(Transform));
                    _model.StoreTransformMatrix(value);
                }
            }
        }

        public BitmapSource ForegroundImage
        {
            get => _foregroundImage;
            set
            {
                if (_foregroundImage != value)
                {
                    _foregroundImage = value;
                    RaisePropertyChanged(nameof(ForegroundImage));
                }
            }
        }

        public BitmapSource BackgroundImage
        {
            get => _backgroundImage;
            set
            {
                if (_backgroundImage != value)
                {
                    _backgroundImage = value;
                    RaisePropertyChanged(nameof(BackgroundImage));
                }
            }
        }

        public bool IsLockSize
        {
            get => _isLockSize;
            set
            {
                if (_isLockSize != value)
                {
                    _isLockSize = value;
                    RaisePropertyChanged(nameof(IsLockSize));
                }
            }
        }

        public Size ViewboxSize
        {
            get => _viewboxSize;
            set
            {
                if (_viewboxSize != value)
                {
                    _viewboxSize = value;
                    RaisePropertyChanged(nameof(ViewboxSize));
                }
            }
        }

        public Size TextureSize
        {
            get => _textureSize;
            set
            {
                if (_textureSize != value)
                {
                    _textureSize = value;
                    RaisePropertyChanged(nameof(TextureSize));
                }
            }
        }

        public DelegateCommand FlipHorizontalCommand => _flipHorizontalCommand ?? (_flipHorizontalCommand = new DelegateCommand(_model.SetHorizontalFlip));

        public DelegateCommand FlipVerticalCommand => _flipVerticalCommand ?? (_flipVerticalCommand = new DelegateCommand(_model.SetVerticalFlip));

        public DelegateCommand LockSizeCommand => _lockSizeCommand ?? (_lockSizeCommand = new DelegateCommand(() => _model.SetLockCropSize(!IsLockSize)));

        public DelegateCommand ResetCommand => _resetCommand ?? (_resetCommand = new DelegateCommand(async () => await _model.ResetTransform()));

        /// <summary>
        /// The frame sizes are set before PrepareTransform sends the images, because the control
        /// lays out its frame when the foreground image arrives.
        /// </summary>
        public async void OnNavigateTo(IImageDocument document)
        {
            if (document == null)
            {
                return;
            }

            ZoomImageViewModel.LoadControlSettings(document);
            _model.NavigateTo(document);
            ViewboxSize = _model.ViewboxSize;
            TextureSize = new Size(_model.TextureSize.Width, _model.TextureSize.Height);
            await _model.PrepareTransform();
        }

        public async Task OnNavigateFromAsync()
        {
            ZoomImageViewModel.ResetControlSettings();
            await _model.ApplyLastMatrix();
            ForegroundImage = null;
            BackgroundImage = null;
        }

        /// <summary>
        /// Mirrors the layer around the centre of its own texture, before its placement. The image
        /// is sent again so the control lays its frame out for the mirrored matrix.
        /// </summary>
        private void Flip(double scaleX, double scaleY)
        {
            var flip = Matrix.Identity;
            flip.ScaleAt(scaleX, scaleY, TextureSize.Width / 2, TextureSize.Height / 2);
            Transform = Matrix.Multiply(flip, Transform);

            var image = ForegroundImage;
            ForegroundImage = null;
            ForegroundImage = image;
        }
    }
}
