using System;
using System.Windows;
using System.Windows.Media;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.Settings;
using Prism.Events;

namespace Common.GLImageView.Models
{
    /// <summary>
    /// Relays the zoom state, the background colour and the Space key (which turns any tool into
    /// the hand) to the zoom view model.
    /// </summary>
    public class ZoomImageModel
    {
        private readonly IRenderManager _renderManager;
        private readonly IEventAggregator _eventAggregator;
        private SubscriptionToken _backgroundColorToken;
        private SubscriptionToken _spaceDownToken;
        private SubscriptionToken _spaceUpToken;

        public event Action<ImageStateInfo> ImageStateInfoChanged;
        public event Action<SolidColorBrush> BackgroundColorChanged;
        public event Action SpacePressedChanged;
        public Func<Size> GetSizeView;

        public ZoomImageModel(IRenderManager renderManager)
        {
            _renderManager = renderManager;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
        }

        public SolidColorBrush SelectedColor => CommonSettings.Instance.GetSelectedBackgroundColor();

        public bool IsCanMoveImage => _renderManager.ImageState.IsCanMoveImage();

        /// <summary>
        /// The view size is pushed first when the view has one, so the state sent after it is
        /// laid out for this view. The view scales by the display's DPI, as the preview does: the
        /// mode is set when no view set it (at the start, or after the transform's view, which
        /// sets it off); a load after another tool's keeps the zoom.
        /// </summary>
        public void LoadModel()
        {
            _renderManager.ImageStateInfoChanged += OnImageStateInfoChanged;
            _backgroundColorToken = _eventAggregator.GetEvent<BackgroundColorChangedEvent>().Subscribe(OnBackgroundColorChanged, ThreadOption.UIThread);
            _spaceDownToken = _eventAggregator.GetEvent<SpaceKeyDownEvent>().Subscribe(OnSpacePressedChanged, ThreadOption.UIThread);
            _spaceUpToken = _eventAggregator.GetEvent<SpaceKeyUpEvent>().Subscribe(OnSpacePressedChanged, ThreadOption.UIThread);

            var size = GetSizeView?.Invoke() ?? Size.Empty;
            if (!_renderManager.ImageState.ImageStateInfo.IsUseDpiScale)
            {
                _renderManager.ImageState.LoadMode(size, true);
            }
            else if (size.Width > 0 && size.Height > 0)
            {
                _renderManager.ImageState.ParentGridSizeChanged(size);
            }

            SetCurrentValues();
        }

        public void UnloadModel()
        {
            _renderManager.ImageStateInfoChanged -= OnImageStateInfoChanged;
            _eventAggregator.GetEvent<BackgroundColorChangedEvent>().Unsubscribe(_backgroundColorToken);
            _eventAggregator.GetEvent<SpaceKeyDownEvent>().Unsubscribe(_spaceDownToken);
            _eventAggregator.GetEvent<SpaceKeyUpEvent>().Unsubscribe(_spaceUpToken);
        }

        public void SetCurrentValues()
        {
            OnImageStateInfoChanged(_renderManager.ImageState.ImageStateInfo);
        }

        public void SetParentGridSize(Size size)
        {
            _renderManager.ImageState.ParentGridSizeChanged(size);
        }

        public void DpiChanged(double dpi)
        {
            _renderManager.ImageState.DpiChanged(dpi);
        }

        private void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            ImageStateInfoChanged?.Invoke(imageStateInfo);
        }

        private void OnBackgroundColorChanged(SolidColorBrush color)
        {
            BackgroundColorChanged?.Invoke(color);
        }

        private void OnSpacePressedChanged()
        {
            SpacePressedChanged?.Invoke();
        }
    }
}
