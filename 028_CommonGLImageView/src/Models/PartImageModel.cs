/*
 * Connects the render manager's zoom renders to the part-image view. Renders of the visible
 * rectangle are passed on, and a current render makes the part images visible. A scale change or
 * the start of a move hides them. The view must set the public delegates before LoadModel, because
 * LoadModel at once hides the parts and pushes the part size. It must also pair LoadModel with
 * UnloadModel, since each load adds the three render manager handlers again.
 */
using System;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;

namespace Common.GLImageView.Models
{
    /// <summary>
    /// The sharp renders of the visible part of a zoomed image. They are hidden while the view
    /// moves and shown again when a render of the visible rectangle arrives.
    /// </summary>
    public class PartImageModel : IPartImageModel
    {
        private readonly IRenderManager _renderManager;

        public Action<ImageVary> ImageCurrentChanged;
        public Action<ImageVary> ImageOriginalChanged;
        public Action<Size> PartImageSizeChanged;
        public Action<bool> PartImagesVisibleChanged;
        public Func<Size> GetSizeView;

        public PartImageModel(IRenderManager renderManager)
        {
            _renderManager = renderManager;
        }

        public void LoadModel()
        {
            _renderManager.ImageCurrentZoomChanged += OnImageCurrentZoomChanged;
            _renderManager.ImageOriginalZoomChanged += OnImageOriginalZoomChanged;
            _renderManager.ScaleChanged += OnScaleChanged;
            // The part images stay hidden from loading until a current render for the visible
            // rectangle arrives.
            PartImagesVisibleChanged?.Invoke(false);
            RaisePartImageSizeChanged();
        }

        public void UnloadModel()
        {
            _renderManager.ImageCurrentZoomChanged -= OnImageCurrentZoomChanged;
            _renderManager.ImageOriginalZoomChanged -= OnImageOriginalZoomChanged;
            _renderManager.ScaleChanged -= OnScaleChanged;
        }

        public void GridSizeChanged(Size size)
        {
            RaisePartImageSizeChanged();
            // A resize also ends any move under way, the same step ImageStopChange takes.
            ImageStopChange();
        }

        public void ImageStartChange()
        {
            // With no move manager only the hiding happens.
            _renderManager.MoveManager?.StartMoveImage();
            PartImagesVisibleChanged?.Invoke(false);
        }

        public void ImageStopChange()
        {
            _renderManager.MoveManager?.StopMoveImage();
        }

        private void OnScaleChanged(double scale)
        {
            RaisePartImageSizeChanged();
            // Parts rendered at the old scale no longer fit, so they stay hidden until
            // OnImageCurrentZoomChanged accepts a fresh render.
            PartImagesVisibleChanged?.Invoke(false);
        }

        private void OnImageCurrentZoomChanged(ImageVary image)
        {
            if (!IsVisiblePart(image))
            {
                return;
            }

            ImageCurrentChanged?.Invoke(image);
            PartImagesVisibleChanged?.Invoke(true);
        }

        private void OnImageOriginalZoomChanged(ImageVary image)
        {
            if (IsVisiblePart(image))
            {
                // An original render is passed on but does not change visibility; only a current
                // render shows the parts.
                ImageOriginalChanged?.Invoke(image);
            }
        }

        /// <summary>
        /// Renders made for an earlier view (another rectangle) are dropped.
        /// </summary>
        private bool IsVisiblePart(ImageVary image)
        {
            return image != null && _renderManager.ImageState.GetVisibleImageRect() == image.ProcessedRect;
        }

        private void RaisePartImageSizeChanged()
        {
            PartImageSizeChanged?.Invoke(_renderManager.ImageState.GetPartImageSize());
        }
    }
}
