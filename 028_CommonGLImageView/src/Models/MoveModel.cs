using System.Windows;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.GLImageView.Models
{
    /// <summary>
    /// Pans and zooms the shared image state of the render manager.
    /// </summary>
    public class MoveModel
    {
        private readonly IRenderManager _renderManager;

        public MoveModel(IRenderManager renderManager)
        {
            _renderManager = renderManager;
        }

        public bool IsCanMoveImage()
        {
            return _renderManager.ImageState.IsCanMoveImage();
        }

        public void MoveImage(Vector offset, Point currentImagePosition)
        {
            _renderManager.ImageState.MoveImage(offset, currentImagePosition);
        }

        public void ZoomModeChange(ZoomModeEnum zoomMode)
        {
            _renderManager.ImageState.ZoomModeChange(zoomMode);
        }

        public void ZoomToPointWithZoomModeChange(ZoomModeEnum zoomMode, Point position)
        {
            _renderManager.ImageState.ZoomToPointWithZoomModeChange(zoomMode, position);
        }

        /// <summary>
        /// A pinch passes its scale factor; the current scale is multiplied by it.
        /// </summary>
        public void ZoomScaleToPointChange(double scaleFactor, Point position)
        {
            var imageState = _renderManager.ImageState;
            imageState.ZoomScaleToPointChange(imageState.ImageStateInfo.Scale * scaleFactor, position);
        }

        /// <summary>
        /// The wheel passes its delta; its sign zooms in or out by one step.
        /// </summary>
        public void ZoomScaleToPointChange(int scaleDelta, Point position)
        {
            _renderManager.ImageState.ZoomScaleToPointChange(scaleDelta, position);
        }
    }
}
