/*
 * Relays zoom state between the render manager's image state and a view model. View size and
 * wheel-zoom requests go into the image state. The render manager's scale, zoom mode, position and
 * grid size events, plus background colour changes published through the event aggregator, come
 * back out as this class's events. LoadModel attaches those handlers and replays the current zoom
 * mode, scale and position so a new listener starts in sync; UnloadModel detaches them.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using System;
using System.Windows;
using System.Windows.Media;
using Common.Infrastructure.Models;
using Common.Infrastructure.Logics;
using Prism.Events;
using Common.Infrastructure.Events;
using Common.Infrastructure.Extensions;

namespace Common.Transform.Models
{
    public class ZoomImageModel
    {
        private readonly IRenderManager _renderManager;
        protected readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Kept so UnloadModel can remove exactly the background colour subscription made in
        /// LoadModel.
        /// </summary>
        private SubscriptionToken _layoutChangedSubcriptionToken;
        /// <summary>
        /// Supplied by the owner. LoadModel invokes it directly, so it must be assigned before
        /// LoadModel or that call throws a NullReferenceException.
        /// </summary>
        public Func<Size> GetSizeView;
        
        public event Action<double> ZoomScaleChanged;
        public event Action<ZoomModeEnum> ZoomModeChanged;

        public event Action<Point> ZoomPositionChanged;
        public event Action<SolidColorBrush> BackgroundColorChanged;
        public event Action<Size> ImagesGridSizeChanged;

        public ZoomImageModel(IRenderManager renderManager) {
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        public void GridSizeChanged(Size size)
        {
            _renderManager.ImageState.ParentGridSizeChanged(size);
        }

        public void LoadModel(IImageState imageState)
        {
            _renderManager.ImageState.LoadMode(GetSizeView(), false);
            
            _renderManager.ScaleChanged += OnScaleChanged;
            _renderManager.ZoomModeChanged += OnZoomModeChanged;
            _renderManager.PositionChanged += OnPositionChanged;
            _renderManager.ImagesGridSizeChanged += OnImagesGridSizeChanged;
            // ThreadOption.UIThread delivers the colour on the UI thread, so
            // BackgroundColorChanged handlers can touch WPF objects.
            _layoutChangedSubcriptionToken = _eventAggregator.GetEvent<BackgroundColorChangedEvent>().Subscribe(OnBackgroundColorChangedEvent, ThreadOption.UIThread);
            SetCurrentValues();
        }

        public void UnloadModel()
        {
            _renderManager.ScaleChanged -= OnScaleChanged;
            _renderManager.ZoomModeChanged -= OnZoomModeChanged;
            _renderManager.PositionChanged -= OnPositionChanged;
            _renderManager.ImagesGridSizeChanged -= OnImagesGridSizeChanged;
            _eventAggregator.GetEvent<BackgroundColorChangedEvent>().Unsubscribe(_layoutChangedSubcriptionToken);
        }

        public SolidColorBrush GetSelectedColor()
        {
            return Settings.CommonSettings.Instance.GetSelectedBackgroundColor();
        }

        /// <summary>
        /// scaleDelta is passed on unchanged. The view model sends the mouse wheel Delta, which is
        /// 120 or -120 per notch on a standard wheel, together with the pointer position.
        /// </summary>
        public void ZoomScaleToPointChange(int scaleDelta, Point newPosition)
        {
            _renderManager.ImageState.ZoomScaleToPointChange(scaleDelta, newPosition);
        }
        
        #region private methods

        private void SetCurrentValues()
        {
            // The parent grid size is pushed only when the view has reported a size.
            if (!GetViewSize().IsEmpty)
            {
                _renderManager.ImageState.ParentGridSizeChanged(GetViewSize());
            }
            // The values are read from ImageStateInfo rather than waiting for the next render
            // manager event, so handlers attached just before get the current state at once.
            OnZoomModeChanged(_renderManager.ImageState.ImageStateInfo.ZoomMode);
            OnScaleChanged(_renderManager.ImageState.ImageStateInfo.Scale);
            OnPositionChanged(_renderManager.ImageState.ImageStateInfo.Position);
        }

        private void OnImagesGridSizeChanged(Size size)
        {
            RaiseImagesGridSizeChanged(size);
        }

        private void OnBackgroundColorChangedEvent(SolidColorBrush color)
        {
            BackgroundColorChanged?.Invoke(color);
        }

        private void OnPositionChanged(Point position)
        {
            RaiseZoomPositionChanged(position);
        }

        private void OnZoomModeChanged(ZoomModeEnum zoomMode)
        {
            RaiseZoomModeChanged(zoomMode);
        }

        private void OnScaleChanged(double scale)
        {
            RaiseZoomScaleChanged(scale);
        }

        private void RaiseZoomPositionChanged(Point newPosition)
        {
            ZoomPositionChanged?.Invoke(newPosition);
        }

        private void RaiseZoomScaleChanged(double scale)
        {
            ZoomScaleChanged?.Invoke(scale);
        }

        private void RaiseZoomModeChanged(ZoomModeEnum zoomMode)
        {
            ZoomModeChanged?.Invoke(zoomMode);
        }

        private Size GetViewSize()
        {
            // Returns Size.Empty instead of throwing when no owner is attached, which
            // SetCurrentValues treats as no size reported yet.
            if (GetSizeView == null)
            {
                return Size.Empty;
            }
            return GetSizeView();
        }

        private void RaiseImagesGridSizeChanged(Size size)
        {
            ImagesGridSizeChanged?.Invoke(size);
        }
        #endregion private methods
    }
}
