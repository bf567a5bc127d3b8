/*
 * Tracks when a zoomed part of the image should be shown, and pushes its size, its full-resolution
 * image and its visibility to listeners through delegate fields. LoadModel stores the document.
 * Only when both the document's and the render manager's image storage exist does it subscribe to
 * the render manager's zoom and scale events and push the initial state; UnloadModel detaches
 * those handlers. Starting or stopping a move, a grid resize and a scale change each hide the part
 * images. They become visible again only when an original-zoom image arrives whose processed
 * rectangle matches the visible rectangle.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Common.Transform.Models
{
    public class PartImageModel
    {
        #region Fields

        private readonly IRenderManager _renderManager;
        /// <summary>
        /// Null until LoadModel and again after UnloadModel; the handlers check it before use.
        /// </summary>
        private IImageDocument _imageDocument;

        #endregion Fields

        /// <summary>
        /// These are plain delegate fields rather than events: a subscriber assigns them, which
        /// replaces any earlier handler, and clears them by assigning null.
        /// </summary>
        public Action<BitmapSource> ImageCurrentChanged;
        public Action<BitmapSource> ImageOriginalChanged;
        public Action<Size> PartImageSizeChanged;
        public Action<bool> PartImagesVisibleChanged;
        public Func<Size> GetSizeView;

        #region Constructors 

        public PartImageModel(IRenderManager renderManager)
        {
            _renderManager = renderManager;
        }

        #endregion Constructors 

        #region Public methods

        public void ImageStartChange()
        {
            StartMove();
        }

        public void ImageStopChange()
        {
            StopMove();
        }

        public void GridSizeChanged(Size size)
        {
            RaisePartImageSizeChanged();
            StopMove();
        }

        /// <summary>
        /// Also subscribed to the render manager's ScaleChanged in LoadModel. The scale value
        /// itself is not used; the part size is re-read and the move is ended.
        /// </summary>
        public void OnScaleChanged(double scale)
        {
            RaisePartImageSizeChanged();
            StopMove();
        }

        #endregion Public methods

        #region Private methods

        public void LoadModel(IImageDocument imageDocument)
        {
            _imageDocument = imageDocument;

            if (_imageDocument?.ImageStorage == null || _renderManager.ImageStorage == null)
            {
                return;
            }

            _renderManager.ImageOriginalZoomChanged += OnImageOriginalZoomChanged;
            _renderManager.ScaleChanged += OnScaleChanged;

            SetCurrentValues();
        }

        public void UnloadModel()
        {
            // A null document means LoadModel was not given one or UnloadModel already ran, so
            // there are no handlers to remove.
            if (_imageDocument == null)
            {
                return;
            }

            _renderManager.ImageOriginalZoomChanged -= OnImageOriginalZoomChanged;
            _renderManager.ScaleChanged -= OnScaleChanged;

            _imageDocument = null;
        }

        private void SetCurrentValues()
        {
            // Starts hidden; visibility turns on only through OnImageOriginalZoomChanged.
            RaisePartImagesVisibleChanged(false);
            RaisePartImageSizeChanged();
            StopMove();
        }

        private void OnImageOriginalZoomChanged(ImageVary imageVary)
        {
            if (_imageDocument == null)
            {
                return;
            }
            if (imageVary == null)
            {
                return;
            }
            // An image rendered for a region other than the one now on screen is dropped; only a
            // matching rectangle publishes the image and shows the part images.
            if (_imageDocument.ImageStorage.ImageState.GetVisibleImageRect() == imageVary.ProcessedRect)
            {
                RaiseImageOriginalChanged(imageVary.Image);
                RaisePartImagesVisibleChanged(true);
            }
        }

        private void RaiseImageOriginalChanged(BitmapSource image)
        {
            ImageOriginalChanged?.Invoke(image);
        }

        private void RaisePartImagesVisibleChanged(bool IsVisible)
        {
            PartImagesVisibleChanged?.Invoke(IsVisible);
        }

        private void RaisePartImageSizeChanged()
        {
            // No size is raised before a document with image storage is loaded.
            if (_imageDocument?.ImageStorage == null)
            {
                return;
            }
            var size = _imageDocument.ImageStorage.ImageState.GetPartImageSize();

            PartImageSizeChanged?.Invoke(size);
        }

        private void StartMove()
        {
            // Without a move manager nothing happens, and visibility is left as it was.
            if (_renderManager.MoveManager == null)
            {
                
                return;
            }
            _renderManager.MoveManager.StartMoveImage();
            RaisePartImagesVisibleChanged(false);
        }

        private void StopMove()
        {
            if (_renderManager.MoveManager == null)
            {
                
                return;
            }
            _renderManager.MoveManager.StopMoveImage();
            RaisePartImagesVisibleChanged(false);
        }

        #endregion Private methods
    }
}
