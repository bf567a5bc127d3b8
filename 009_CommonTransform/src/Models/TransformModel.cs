/*
 * Drives a transform session on the current layer of an image document and reports each visual
 * change through events that a view subscribes to. NavigateTo must run first: it stores the
 * document, publishes toolbar states, sizes the layout and shows the current rendered image as
 * background with an identity matrix. PrepareTransform then asks the layers service for prepared
 * background and foreground images, publishes the foreground layer's stored matrix and remembers
 * it as the starting matrix. The view reports its matrix through StoreTransformMatrix.
 * ApplyLastMatrix then either writes that matrix to the layer or cancels the transform, and
 * ResetTransform returns the layer to fill mode and republishes the images.
 */
using System;
using System.Drawing;
using Windows = System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Prism.Events;
using Common.Infrastructure.Models;
using Common.Infrastructure.Logics;
using Size = System.Windows.Size;
using System.Threading.Tasks;

namespace Common.Transform.Models
{
    public class TransformModel
    {
        private IImageDocument _document;
        #region Events

        public event Action<Size> SizeChanged;
        public event Action<double> AngleChanged;
        public event Action<bool> AngleIsChanging;
        public event Action<bool> IsLockChanged;
        public event Action Reset;
        public event Action<BitmapSource> ForegroundImageUpdated;
        public event Action<BitmapSource> BackgroundImageUpdated;
        public event Action<Matrix> TransformMatrixUpdated;
        public event Action FlipHorizontal;
        public event Action FlipVertical;

        #endregion Events

        #region Fields

        private readonly IRenderManager _renderManager;
        private readonly ILayersManager _layersManager;
        private TransformPreparedImages _images;
        /// <summary>
        /// Last matrix reported by the view. It stays null until StoreTransformMatrix is called,
        /// and while null, ApplyLastMatrix cancels rather than writes.
        /// </summary>
        private Matrix? _matrix;
        /// <summary>
        /// Matrix the foreground layer had when PrepareTransform ran, or identity if it had none;
        /// ApplyLastMatrix compares against it so an unchanged matrix is not written.
        /// </summary>
        private Matrix _initialMatrix;

        #endregion Fields


        #region Properties

        private double _angle;
        protected readonly IEventAggregator _eventAggregator;
        public Size ViewboxSize { get; private set; }
		public System.Drawing.Size TextureSize { get; private set; }
		
        #endregion Properties 

        #region Constructors

        public TransformModel(IRenderManager renderManager, ILayersManager layersManager)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
        }

        public void NavigateTo(IImageDocument document)
        {
            _document = document;
            // Zoom stays available in this mode while both compare modes are switched off.
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(false);

            InitLayout();

            var img = _renderManager.GetImageCurrent();
            // An identity matrix plus a null foreground shows the plain background until
            // PrepareTransform supplies the prepared images.
            TransformMatrixUpdated?.Invoke(Matrix.Identity);
            BackgroundImageUpdated?.Invoke(img.Image);
            ForegroundImageUpdated?.Invoke(null);
        }

        #endregion Constructors

        #region Public methods

        public void SetAngle(double angle)
        {
            // Exact comparison: AngleChanged fires only for a different value, so setting the same
            // angle twice raises it once.
            if (_angle == angle)
            {
                return;
            }

            _angle = angle;
            AngleChanged?.Invoke(angle);
        }

        public void SetSize(Size size)
        {
            SizeChanged?.Invoke(size);
        }

        public void StoreTransformMatrix(Matrix matrix)
        {
            _matrix = matrix;
        }

        public void SetHorizontalFlip()
        {
            FlipHorizontal?.Invoke();
        }

        public void SetVerticalFlip()
        {
            FlipVertical?.Invoke();
        }

        public async Task PrepareTransform()
        {
            if (_document is null)
                return;

            // _images is kept for ApplyLastMatrix and ResetTransform, which read its
            // ForegroundImageLayer ID.
            _images = await _document.LayersService.PrepareTransformAsync(_document, _document.CurrentLayer.ID);
            var matrix = await _layersManager.GetTransformMatrix(_document, _images.ForegroundImageLayer.ID);

            if (matrix.HasValue)
            {
                TransformMatrixUpdated?.Invoke(matrix.Value);
            }
            else
            {
                TransformMatrixUpdated?.Invoke(Matrix.Identity);
            }

            BackgroundImageUpdated?.Invoke(_images?.BackgroundImage);
            ForegroundImageUpdated?.Invoke(_images?.ForegroundImage);

            // Uses the same identity fallback as the published matrix, so an absent matrix counts
            // as identity when ApplyLastMatrix compares.
            _initialMatrix = matrix ?? (Matrix.Identity);
        }

        public async Task ApplyLastMatrix()
        {
            // Cancellation through the document's token while writing is absorbed by the empty
            // catch, so the call ends quietly.
            try
            {
                // Writes only when the view reported a matrix that differs from the starting one.
                // For example, if StoreTransformMatrix was never called, _matrix is null and the
                // transform is cancelled instead.
                if (_matrix.HasValue && _document?.LayersService != null && !IsMatrixEqual(_matrix.Value, _initialMatrix))
                {
                    await _document.LayersService.SetTransformMatrixAsync(_document, _images.ForegroundImageLayer.ID, _matrix.Value, _document.CancellationToken);
                }
                else
                {
                    _document?.LayersService?.CancelTransformAsync();
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        public async Task ResetTransform()
        {
            // Reset is raised before the service check, so listeners reset even when the document
            // has no layers service.
            Reset?.Invoke();

            if (_document?.LayersService == null)
            {
                return;
            }

            _layersManager.ApplyFillImageModeToLayer(_document, _images.ForegroundImageLayer.ID);

            var matrix = await _layersManager.GetTransformMatrix(_document, _images.ForegroundImageLayer.ID);

            // Unlike PrepareTransform there is no identity fallback: without a stored matrix the
            // last published matrix stays in place.
            if (matrix.HasValue)
            {
                TransformMatrixUpdated?.Invoke(matrix.Value);
            }

            BackgroundImageUpdated?.Invoke(_images?.BackgroundImage);
            // Sending null first means a listener that ignores an unchanged value still sees a
            // change when the same foreground image object is sent again.
            ForegroundImageUpdated?.Invoke(null);
            ForegroundImageUpdated?.Invoke(_images?.ForegroundImage);
        }
        #endregion Public methods

        #region Private methods

        private void InitLayout()
        {
            var currentImageSize = _document.ImageStorage.ImageInfo.CurrentImageSize;
            this.ViewboxSize = new Size(currentImageSize.Width, currentImageSize.Height);
            if (_document.LayersService != null)
            {
                var layer = _document.CurrentLayer;
                // An image layer uses its own pixel size; other layer types and a missing layer
                // fall back to the document's image size.
                this.TextureSize = (layer != null) && (layer.LayerType == LayerTypeEnum.Image)
                    ? layer.GetImageSize()
                    : _document.ImageStorage.ImageInfo.ImageSize;
            }
            else
            {
                this.TextureSize = _document.ImageStorage.ImageInfo.ImageSize;
            }
        }

        private void OnAngleIsChangingEvent(bool isChanging)
        {
            AngleIsChanging?.Invoke(isChanging);
        }

        /// <summary>
        /// Each component is rounded to float before comparison, so differences below float
        /// precision are ignored: 1.0 and 1.0000000001 both become 1.0f and compare equal.
        /// </summary>
        private bool IsMatrixEqual(Matrix m1, Matrix m2)
            => (float)m1.Determinant == (float)m2.Determinant
               && m1.HasInverse == m2.HasInverse
               && m1.IsIdentity == m2.IsIdentity
               && (float)m1.M11 == (float)m2.M11
               && (float)m1.M12 == (float)m2.M12
               && (float)m1.M21 == (float)m2.M21
               && (float)m1.M22 == (float)m2.M22
               && (float)m1.OffsetX == (float)m2.OffsetX
               && (float)m1.OffsetY == (float)m2.OffsetY;

        public void SetLockCropSize(bool isLocked)
        {
            IsLockChanged?.Invoke(isLocked);
        }
        #endregion Private methods
    }
}
