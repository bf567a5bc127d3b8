using System;
using System.Windows;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;

namespace Sydalin.PreviewImage.Models
{
    /// <summary>
    /// Relays the preview's zoom state (mode, scale, position) from the render manager's image
    /// state, and hands it the size of the viewer.
    /// </summary>
    public class ZoomImageModel
    {
        private readonly IRenderManager _renderManager;

        public Func<Size> GetSizeView;

        public event Action<ZoomModeEnum> ZoomModeChanged;

        public event Action<double> ZoomScaleChanged;

        public event Action<Point> ZoomPositionChanged;

        public ZoomImageModel(IRenderManager renderManager)
        {
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
        }

        public bool IsCanMoveImage => _renderManager.ImageState.IsCanMoveImage();

        public void LoadModel()
        {
            _renderManager.ScaleChanged += OnScaleChanged;
            _renderManager.ZoomModeChanged += OnZoomModeChanged;
            _renderManager.PositionChanged += OnPositionChanged;
            SetCurrentValues();
        }

        public void UnloadModel()
        {
            _renderManager.ScaleChanged -= OnScaleChanged;
            _renderManager.ZoomModeChanged -= OnZoomModeChanged;
            _renderManager.PositionChanged -= OnPositionChanged;
        }

        public void GridSizeChanged(Size size)
        {
            _renderManager.ImageState.ParentGridSizeChanged(size);
        }

        /// <summary>
        /// The viewer's size is pushed when the view has reported one; then the current values are
        /// sent once, since the subscribed events fire only on later changes.
        /// </summary>
        public void SetCurrentValues()
        {
            Size viewSize = GetSizeView?.Invoke() ?? Size.Empty;
            if (!viewSize.IsEmpty && viewSize.Width > 0 && viewSize.Height > 0)
            {
                _renderManager.ImageState.ParentGridSizeChanged(viewSize);
            }

            OnZoomModeChanged(_renderManager.ImageState.ImageStateInfo.ZoomMode);
            OnScaleChanged(_renderManager.ImageState.ImageStateInfo.Scale);
            OnPositionChanged(_renderManager.ImageState.ImageStateInfo.Position);
        }

        private void OnZoomModeChanged(ZoomModeEnum zoomMode)
        {
            ZoomModeChanged?.Invoke(zoomMode);
        }

        private void OnScaleChanged(double scale)
        {
            ZoomScaleChanged?.Invoke(scale);
        }

        private void OnPositionChanged(Point position)
        {
            ZoomPositionChanged?.Invoke(position);
        }
    }
}
