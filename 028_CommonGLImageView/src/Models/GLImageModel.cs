/*
 * Passes to the shared image view what the render manager and event aggregator report: the current
 * and original images, the pixel size, the orientation from flip and rotate, grid-line visibility,
 * and a signal when a new document is created. LoadModel subscribes and then replays the present
 * values, so a view loaded after rendering still gets them. UnloadModel removes those
 * subscriptions but leaves the new-document one, which lasts as long as the model. Size reports
 * are compared with the last size sent, so repeated state updates with the same pixel size raise
 * nothing.
 */
using System;
using System.Drawing;
using Common.Core.DataModels;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Prism.Events;
using static Common.Infrastructure.Events.FlipRotateEvents;
using static Common.Infrastructure.Events.UIEvents;

namespace Common.GLImageView.Models
{
    /// <summary>
    /// Relays the rendered images, the image size and orientation and the grid-lines switch to the
    /// shared image view.
    /// </summary>
    public class GLImageModel
    {
        private readonly IRenderManager _renderManager;
        private readonly IEventAggregator _eventAggregator;
        private SubscriptionToken _flipRotateToken;
        private SubscriptionToken _gridLinesToken;
        /// <summary>
        /// Last pixel size sent through ImageSizeChanged. It is reset on each load, so the first
        /// non-empty size after loading is sent again.
        /// </summary>
        private Size _imageSize;

        public event Action<ImageVary> ImageCurrentChanged;
        public event Action<ImageVary> ImageOriginalChanged;
        public event Action<ImageOrientationEnum> ImageOrientationChanged;
        public event Action<bool> GridLinesVisibilityChanged;
        /// <summary>
        /// These are delegate fields, not events, so assigning one replaces any handler set before.
        /// </summary>
        public Action<Size> ImageSizeChanged;
        public Action DocumentContentChanged;

        /// <summary>
        /// A new document is watched for the whole life of the model, loaded or not.
        /// </summary>
        public GLImageModel(IRenderManager renderManager)
        {
            _renderManager = renderManager;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            // The last argument keeps the handler strongly referenced, so the subscription holds
            // without another reference to the lambda; nothing here unsubscribes it.
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(_ => DocumentContentChanged?.Invoke(), ThreadOption.UIThread, true);
        }

        public void LoadModel()
        {
            _renderManager.ImageCurrentChanged += OnImageCurrentChanged;
            _renderManager.ImageOriginalChanged += OnImageOriginalChanged;
            _renderManager.ImageStateInfoChanged += OnImageStateInfoChanged;
            _flipRotateToken = _eventAggregator.GetEvent<FlipRotateChanged>().Subscribe(OnFlipRotateChanged, ThreadOption.UIThread);
            _gridLinesToken = _eventAggregator.GetEvent<ShowGridLines>().Subscribe(OnShowGridLines, ThreadOption.UIThread);

            // The images and state already rendered are sent at once; the events bring later ones.
            _imageSize = Size.Empty;
            OnImageCurrentChanged(_renderManager.GetImageCurrent());
            OnImageOriginalChanged(_renderManager.GetImageOriginal());
            OnImageStateInfoChanged(_renderManager.ImageState.ImageStateInfo);
            // With no image storage, a null info is passed on and reported as ORIENT_TOPLEFT.
            OnFlipRotateChanged(_renderManager.ImageStorage?.FlipRotateInfo);
        }

        public void UnloadModel()
        {
            _renderManager.ImageCurrentChanged -= OnImageCurrentChanged;
            _renderManager.ImageOriginalChanged -= OnImageOriginalChanged;
            _renderManager.ImageStateInfoChanged -= OnImageStateInfoChanged;
            _eventAggregator.GetEvent<FlipRotateChanged>().Unsubscribe(_flipRotateToken);
            _eventAggregator.GetEvent<ShowGridLines>().Unsubscribe(_gridLinesToken);
        }

        private void OnImageCurrentChanged(ImageVary image)
        {
            ImageCurrentChanged?.Invoke(image);
        }

        private void OnImageOriginalChanged(ImageVary image)
        {
            ImageOriginalChanged?.Invoke(image);
        }

        private void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            // For example, a 4000×3000 state after a 4000×3000 one returns here, while a 3000×4000
            // one updates _imageSize and raises the event.
            if (imageStateInfo == null || imageStateInfo.ImagePixelSize == _imageSize)
            {
                return;
            }

            _imageSize = imageStateInfo.ImagePixelSize;
            ImageSizeChanged?.Invoke(_imageSize);
        }

        private void OnFlipRotateChanged(FlipRotateInfo flipRotateInfo)
        {
            ImageOrientationChanged?.Invoke(flipRotateInfo?.GetImageOrientation() ?? ImageOrientationEnum.ORIENT_TOPLEFT);
        }

        private void OnShowGridLines(bool isVisible)
        {
            GridLinesVisibilityChanged?.Invoke(isVisible);
        }
    }
}
