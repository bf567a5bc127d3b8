/*
 * Sits between a processing manager and the UI, turning each finished render result into cached
 * images, change events and render callbacks. RenderFinished sends a result to one parser by its
 * ProcessingType, and the parser fills the fit-to-screen, zoom, part-zoom or histogram slots. Each
 * slot setter raises its event and then calls its render callback through the dispatcher. Changes
 * on the owned ImageState are forwarded the same way. SetupRender must run before results arrive,
 * and ClearRender undoes its subscriptions. Low-resolution results are filtered against a last
 * accepted render id that fit-to-screen and low results both update.
 */
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Core.MiplModels;
using Common.Core.Models.Image;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Models;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using System;
using System.Threading;
using System.Windows;

namespace Common.Core.Managers
{
    /// <summary>
    /// RenderFinished writes the cached image fields without any lock; only the low-res render id
    /// is read and written through Interlocked.
    /// </summary>
    public class RenderManager : IRenderManager, IDisposable
    {
        /// <summary>
        /// ImageState is created and subscribed here, so its changes reach this class's events from
        /// construction on, even before SetupRender has supplied a processing manager.
        /// </summary>
        public RenderManager(IResultFactory factory, IConvertImageHelper helper, IDispatcher dispatcher, IUIController uiController)
        {
            _dispatcher = dispatcher;
            _uiController = uiController;

            // The histogram background is read from the settings once, so a later change to that
            // setting does not reach this wrapper.
            var color = AppStorages.AppSettings.ProcessingSettings.HistogramBackground;
            _histogramWrapper = new HistogramWrapper(factory, helper, histogramBackground: color);
            _imageState = new ImageState();

            Init();
        }

        public MoveManager MoveManager { get; private set; }
        public IFlipRotateImageService FlipRotateImageService { get; private set; }
        public IImageState ImageState { get { return _imageState; } }
        public IImageStorage ImageStorage { get; private set; }

        public event Action<ImageVary> ImageOriginalChanged;
        public event Action<ImageVary> ImageCurrentChanged;
        public event Action<ImageVary> ImageOriginalZoomChanged;
        public event Action<ImageVary> ImageCurrentZoomChanged;
        public event Action<ImageVary> ImageCurrentPartZoomChanged;

        /// <summary>
        /// Each render callback receives an image and a render id. Results pass their own RenderID,
        /// while the public Render* methods below pass long.MaxValue.
        /// </summary>
        public Func<ImageVary, long, long?> RenderImageOriginalChanged { get; set; }
        public Func<ImageVary, long, long?> RenderImageCurrentChanged { get; set; }

        public Func<ImageVary, long, long?> RenderImageOriginalZoomChanged { get; set; }
        public Func<ImageVary, long, long?> RenderImageCurrentZoomChanged { get; set; }
        public Func<ImageVary, long, long?> RenderImageCurrentPartZoomChanged { get; set; }

        public event Action<System.Windows.Point> PositionChanged;
        public event Action<double> ScaleChanged;
        public event Action<double> FitToScreenScaleChanged;
        public event Action<ZoomModeEnum> ZoomModeChanged;
        public event Action<bool> IsCompareVisibleChanged;
        public event Action<Size> ImagesGridSizeChanged;
        public event Action<ImageStateInfo> ImageStateInfoChanged;
        public event Action ImageUpdating;
        public event Action ImageUpdated;

        public event Action<HistogramImages> HistogramImagesChanged;

        /// <summary>
        /// ClearRender detaches only the processing manager stored last. Pair each SetupRender with
        /// a ClearRender before calling it again, or the earlier manager keeps raising into this
        /// instance.
        /// </summary>
        public void SetupRender(IImageStorage imageStorage, IProcessingManager processingManager, IFlipRotateImageService flipRotateImageService, CancellationToken cancellationToken)
        {
            ImageStorage = imageStorage.OrThrowIfNull(nameof(imageStorage));
            _processingManager = processingManager.OrThrowIfNull(nameof(processingManager));
            FlipRotateImageService = flipRotateImageService.OrThrowIfNull(nameof(flipRotateImageService));
            _processingManager.RenderStarted += RenderStarted;
            _processingManager.RenderFinished += RenderFinished;
            // A new MoveManager is built on every setup but shares the single ImageState owned by
            // this instance.
            MoveManager = new MoveManager(processingManager, ImageState);

            // The token is only stored and handed out through GetCancellationToken; nothing in
            // this class checks it.
            _cancellationToken = cancellationToken;
        }

        public CancellationToken GetCancellationToken()
        {
            return _cancellationToken;
        }

        /// <summary>
        /// The null check covers a ClearRender or Dispose that runs before SetupRender.
        /// ImageStorage, FlipRotateImageService, MoveManager and _processingManager are left as
        /// they are.
        /// </summary>
        public void ClearRender()
        {
            if (_processingManager != null)
            {
                _processingManager.RenderStarted -= RenderStarted;
                _processingManager.RenderFinished -= RenderFinished;
                _processingManager.ClearRender();
            }

            ClearCache();
        }

        /// <summary>
        /// Only the image and histogram events are emptied. The position, scale and other
        /// ImageState-forwarded events keep their handlers, and the subscriptions on _imageState
        /// stay in place.
        /// </summary>
        public void Dispose()
        {
            ClearRender();
            ImageOriginalChanged = null;
            ImageCurrentChanged = null;
            ImageOriginalZoomChanged = null;
            ImageCurrentZoomChanged = null;
            HistogramImagesChanged = null;
            ImageCurrentPartZoomChanged = null;
        }

        public ImageVary GetImageOriginal()
        {
            return _imageOriginal;
        }

        public ImageVary GetImageCurrent()
        {
            return _imageCurrent;
        }

        public ImageVary GetImageOriginalZoom()
        {
            return _imageOriginalZoom;
        }

        public ImageVary GetImageCurrentZoom()
        {
            return _imageCurrentZoom;
        }

        /// <summary>
        /// Re-renders the cached zoom image with render id long.MaxValue. The result is null when
        /// there is no dispatcher or no callback, or when the callback returns null.
        /// </summary>
        public long? RenderImageCurrentZoom()
        {
            return RenderOnUIThread(RenderImageCurrentZoomChanged, _imageCurrentZoom, long.MaxValue);
        }

        public long? RenderImageOriginal()
        {
            return RenderOnUIThread(RenderImageOriginalChanged, _imageOriginal, long.MaxValue);
        }

        public long? RenderImageCurrent()
        {
            return RenderOnUIThread(RenderImageCurrentChanged, _imageCurrent, long.MaxValue);
        }

        public long? RenderImageOriginalZoom()
        {
            return RenderOnUIThread(RenderImageOriginalZoomChanged, _imageOriginalZoom, long.MaxValue);
        }

        public HistogramImages GetHistogramImages()
        {
            return _histogramImages;
        }

        /// <summary>
        /// The histogram is generated on the calling thread, and only the event is dispatched. A
        /// null bitmap leaves the previous histograms in place.
        /// </summary>
        public void GenerateHistogram(System.Windows.Media.Imaging.BitmapSource bitmapImage)
        {
            if(bitmapImage != null)
            {
                var his = _histogramWrapper.GenerateHistograms(bitmapImage);
                SetHistogramImages(his);
            }
        }

        /// <summary>
        /// Only the cached fit-to-screen images are flipped or rotated in place. The zoom images
        /// and the part-zoom image are left untouched.
        /// </summary>
        public void SetImageOrientation(FlipRotateInfo flipRotateInfo)
        {
            if(flipRotateInfo != null)
            {
                _imageOriginal?.FlipRotateImage(flipRotateInfo);
                _imageCurrent?.FlipRotateImage(flipRotateInfo);
            }
        }

        /// <summary>
        /// Passes the current ImageStateInfo into ForceUpdateImageStateInfo, run on the dispatcher.
        /// </summary>
        public void UpdateImageStateInfo()
        {
            InvokeWithDispatcher(_imageState.ForceUpdateImageStateInfo, _imageState.ImageStateInfo);
        }

        /// <summary>
        /// Every ImageState event is re-raised through the dispatcher, so subscribers of this class
        /// are called through IDispatcher and not on the thread that changed the state.
        /// </summary>
        private void Init()
        {
            _imageState.PositionChanged += OnPositionChanged;
            _imageState.ScaleChanged += OnScaleChanged;
            _imageState.ZoomModeChanged += OnZoomModeChanged;
            _imageState.IsCompareVisibleChanged += OnIsCompareVisibleChanged;
            _imageState.ImagesGridSizeChanged += OnImagesGridSizeChanged;
            _imageState.ImageUpdating += OnImageUpdating;
            _imageState.ImageUpdated += OnImageUpdated;
            _imageState.FitToScreenScaleChanged += OnFitToScreenScaleChanged;
            _imageState.ImageStateInfoChanged += OnImageStateInfoChanged;
        }

        private void OnImageStateInfoChanged(ImageStateInfo obj)
        {
            InvokeWithDispatcher(ImageStateInfoChanged, obj);
        }

        private void OnFitToScreenScaleChanged(double obj)
        {
            InvokeWithDispatcher(FitToScreenScaleChanged, obj);
        }

        private void OnImageUpdated()
        {
            InvokeWithDispatcher(ImageUpdated);
        }

        private void OnImageUpdating()
        {
            InvokeWithDispatcher(ImageUpdating);
        }

        private void OnImagesGridSizeChanged(Size obj)
        {
            InvokeWithDispatcher(ImagesGridSizeChanged, obj);
        }

        private void OnIsCompareVisibleChanged(bool obj)
        {
            InvokeWithDispatcher(IsCompareVisibleChanged, obj);
        }

        private void OnZoomModeChanged(ZoomModeEnum obj)
        {
            InvokeWithDispatcher(ZoomModeChanged, obj);
        }

        private void OnScaleChanged(double obj)
        {
            InvokeWithDispatcher(ScaleChanged, obj);
        }

        private void OnPositionChanged(System.Windows.Point obj)
        {
            InvokeWithDispatcher(PositionChanged, obj);
        }       

        /// <summary>
        /// When there is no dispatcher nothing runs at all, and a null action makes the queued
        /// delegate a no-op.
        /// </summary>
        private void InvokeWithDispatcher(Action action)
        {
            _dispatcher?.Invoke(() => action?.Invoke());
        }

        private void InvokeWithDispatcher<T>(Action<T> action, T parameter)
        {
            _dispatcher?.Invoke(() => action?.Invoke(parameter));
        }
        
        /// <summary>
        /// Invoke's return value is passed back, so the caller gets the callback's result. With no
        /// dispatcher or no callback the result is null.
        /// </summary>
        private long? RenderOnUIThread<T>(Func<T, long, long?> render, T parameter, long renderId)
        {
            return _dispatcher?.Invoke(() => render?.Invoke(parameter, renderId));
        }

        /// <summary>
        /// RaiseRenderFinished runs before parsing, so the UI hears about every finished render,
        /// including null, Thumbnail or rejected low-res results. A null result makes the switch
        /// match default.
        /// </summary>
        private void RenderFinished(IRenderResult renderResult)
        {
            try
            {
                _uiController.RaiseRenderFinished();
                switch(renderResult?.ProcessingType)
                {
                    case ProcessingTypeEnum.FitToScreen:
                        ParseFitToScreenResult(renderResult);
                        break;
                    case ProcessingTypeEnum.Zoom:
                        ParseZoomResult(renderResult);
                        break;
                    case ProcessingTypeEnum.Low:
                        ParseLowResult(renderResult);
                        break;
                    case ProcessingTypeEnum.CloneAndStamp:
                        ParseCloneAndStampResult(renderResult);
                        break;
                    case ProcessingTypeEnum.Erase:
                        ParseEraseResult(renderResult);
                        break;
                    case ProcessingTypeEnum.CopyMain:
                    default:
                        break;
                }
            }
            catch(OperationCanceledException)
            {
                // OK
            }
        }

        private void RenderStarted(IRenderSetting renderSetting)
        {
            _uiController.RaiseRenderStarted();
        }       

        /// <summary>
        /// Thumbnail results are ignored by every parser. A fit-to-screen result also records its
        /// id as the low-res threshold, so later low results must carry a higher id.
        /// </summary>
        private void ParseFitToScreenResult(IRenderResult renderResult)
        {
            if(renderResult.ProcessingType != ProcessingTypeEnum.FitToScreen
                || renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Thumbnail))
                return;

            SetLastAcceptedRenderResult(renderResult);
            SetImageCurrentFitToScreen(renderResult.ImageCurrent, renderResult.RenderID);

            if(renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderOriginal))
            {
                SetImageOriginalFitToScreen(renderResult.ImageOriginal, renderResult.RenderID);
            }

            if(renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderHistogram))
            {
                SetHistogramImages(renderResult.HistogramImages);
            }

            // CopyResultToZoom puts the fit-to-screen images into the zoom slots as well, so zoom
            // views show this result until a real zoom render arrives.
            if(renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.CopyResultToZoom))
            {
                SetImageCurrentZoom(renderResult.ImageCurrent, renderResult.RenderID);
                SetImageOriginalZoom(renderResult.ImageOriginal, renderResult.RenderID);
            }
        }

        /// <summary>
        /// A RenderCurrentPart result goes to the uncached part-zoom slot, so GetImageCurrentZoom
        /// keeps returning the last full zoom image.
        /// </summary>
        private void ParseZoomResult(IRenderResult renderResult)
        {
            if(renderResult.ProcessingType != ProcessingTypeEnum.Zoom
                || renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Thumbnail))
                return;

            if(renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderCurrentPart))
            {
                SetImageCurrentPartZoom(renderResult.ImageCurrent, renderResult.RenderID);
            }
            else
            {
                SetImageCurrentZoom(renderResult.ImageCurrent, renderResult.RenderID);
            }

            if(renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderOriginal))
            {
                SetImageOriginalZoom(renderResult.ImageOriginal, renderResult.RenderID);
            }
            // The zoom images have already been published when this exception is thrown, because
            // it comes after the setters.
            if(renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderHistogram))
            {
                throw new Exception("only fitToScreen render histogram");
            }
        }

        /// <summary>
        /// Low results are checked against the last accepted id before anything else. With a last
        /// id of 5, a result with id 5 is dropped and id 6 is shown, after which 6 becomes the
        /// threshold.
        /// </summary>
        private void ParseLowResult(IRenderResult renderResult)
        {
            if(renderResult.ProcessingType != ProcessingTypeEnum.Low
                || renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Thumbnail))
                return;

            if(!CanAcceptLowResRenderResult(renderResult))
                return;

            SetLastAcceptedRenderResult(renderResult);
            SetImageCurrentLow(renderResult.ImageCurrent, renderResult.RenderID);

            // These checks run after the image is published and the id recorded, so a rejected
            // flag still leaves the low image shown.
            if(renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderOriginal))
            {
                throw new Exception("low processig can't process original");
            }
            if(renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderHistogram))
            {
                throw new Exception("low processig can't process histogram");
            }
        }

        /// <summary>
        /// The preview image fills the fit-to-screen current slot, while ImageCurrent goes to the
        /// zoom or part-zoom slot. The low-res threshold is not touched here.
        /// </summary>
        private void ParseCloneAndStampResult(IRenderResult renderResult)
        {
            if(renderResult.ProcessingType != ProcessingTypeEnum.CloneAndStamp
                || renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Thumbnail))
                return;

            SetImageCurrentFitToScreen(renderResult.ImagePreview, renderResult.RenderID);

            if(renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderCurrentPart))
            {
                SetImageCurrentPartZoom(renderResult.ImageCurrent, renderResult.RenderID);
            }
            else
            {
                SetImageCurrentZoom(renderResult.ImageCurrent, renderResult.RenderID);
            }

            if(renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderOriginal))
            {
                SetImageOriginalZoom(renderResult.ImageOriginal, renderResult.RenderID);
            }
            if(renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderHistogram))
            {
                throw new Exception("only fitToScreen render histogram");
            }
        }

        /// <summary>
        /// The three branches are exclusive, and FitToScreenResult wins over RenderCurrentPart.
        /// RenderOriginal is honoured only in the full-zoom branch, and histogram flags are ignored
        /// without an exception.
        /// </summary>
        private void ParseEraseResult(IRenderResult renderResult)
        {
            if(renderResult.ProcessingType != ProcessingTypeEnum.Erase
                || renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.Thumbnail))
                return;

            if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.FitToScreenResult))
            {
                SetImageCurrentFitToScreen(renderResult.ImageCurrent, renderResult.RenderID);
            }
            else if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderCurrentPart))
            {
                SetImageCurrentPartZoom(renderResult.ImageCurrent, renderResult.RenderID);
            }
            else
            {
                SetImageCurrentZoom(renderResult.ImageCurrent, renderResult.RenderID);

                if (renderResult.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderOriginal))
                {
                    SetImageOriginalZoom(renderResult.ImageOriginal, renderResult.RenderID);
                }
            }
        }
        
        /// <summary>
        /// The cache is written before the event and the callback, so a handler calling
        /// GetImageCurrentZoom already sees the new image.
        /// </summary>
        private void SetImageCurrentZoom(ImageVary image, long renderId)
        {
            _imageCurrentZoom = image;
            InvokeWithDispatcher(ImageCurrentZoomChanged, image);
            RenderOnUIThread(RenderImageCurrentZoomChanged, image, renderId);
        }

        /// <summary>
        /// Part-zoom images are never cached; they are only raised to the event and then the
        /// callback.
        /// </summary>
        private void SetImageCurrentPartZoom(ImageVary image, long renderId)
        {
            InvokeWithDispatcher(ImageCurrentPartZoomChanged, image);
            RenderOnUIThread(RenderImageCurrentPartZoomChanged, image, renderId);
        }

        /// <summary>
        /// A low result reuses the current-zoom event and callback but leaves _imageCurrentZoom as
        /// it was, so GetImageCurrentZoom still returns the last full-quality zoom.
        /// </summary>
        private void SetImageCurrentLow(ImageVary image, long renderId)
        {
            InvokeWithDispatcher(ImageCurrentZoomChanged, image);
            RenderOnUIThread(RenderImageCurrentZoomChanged, image, renderId);
        }

        private void SetImageOriginalZoom(ImageVary image, long renderId)
        {
            _imageOriginalZoom = image;
            InvokeWithDispatcher(ImageOriginalZoomChanged, image);
            RenderOnUIThread(RenderImageOriginalZoomChanged, image, renderId);
        }

        private void SetImageCurrentFitToScreen(ImageVary image, long renderId)
        {
            _imageCurrent = image;
            InvokeWithDispatcher(ImageCurrentChanged, image);
            RenderOnUIThread(RenderImageCurrentChanged, image, renderId);
        }

        private void SetImageOriginalFitToScreen(ImageVary image, long renderId)
        {
            _imageOriginal = image;
            InvokeWithDispatcher(ImageOriginalChanged, image);
            RenderOnUIThread(RenderImageOriginalChanged, image, renderId);
        }

        /// <summary>
        /// Histograms have no render callback; the event is their only notification.
        /// </summary>
        private void SetHistogramImages(HistogramImages images)
        {
            _histogramImages = images;
            InvokeWithDispatcher(HistogramImagesChanged, images);
        }

        /// <summary>
        /// Low results are accepted when the id is strictly above the last accepted id.
        /// long.MinValue is always accepted, whatever the threshold.
        /// </summary>
        private bool CanAcceptLowResRenderResult(IRenderResult renderResult)
        {
            long lastAcceptedLowResRenderResult = Interlocked.Read(ref _lastAcceptedLowResZoomRenderId);
            return renderResult.RenderID == long.MinValue || renderResult.RenderID > lastAcceptedLowResRenderResult;
        }

        /// <summary>
        /// The exchange stores the new id only if no other thread changed the field between this
        /// read and the exchange; otherwise the update is skipped. Any id is stored, lower or
        /// higher, so a fit-to-screen result with a smaller id lowers the threshold.
        /// </summary>
        private void SetLastAcceptedRenderResult(IRenderResult renderResult)
        {
            long lastAcceptedLowResRenderResult = _lastAcceptedLowResZoomRenderId;
            Interlocked.CompareExchange(ref _lastAcceptedLowResZoomRenderId, renderResult.RenderID, lastAcceptedLowResRenderResult);
        }        

        /// <summary>
        /// The low-res threshold is not reset, so after clearing, low results still have to beat
        /// the id accepted before the clear.
        /// </summary>
        private void ClearCache()
        {
            _imageOriginal = null;
            _imageCurrent = null;
            _imageOriginalZoom = null;
            _imageCurrentZoom = null;
            _histogramImages = null;
        }

        private void RaiseLoadStateChanged(ImageLoadState state)
        {
            _uiController.RaiseImageLoadStateChanged(state);
        }

        /// <summary>
        /// With a start value of 0, the first low result is accepted only if its id is positive or
        /// long.MinValue, unless a fit-to-screen result has set the threshold first.
        /// </summary>
        long _lastAcceptedLowResZoomRenderId = 0;

        IProcessingManager _processingManager;
        CancellationToken _cancellationToken;
        ImageVary _imageOriginal;
        ImageVary _imageCurrent;
        ImageVary _imageOriginalZoom;
        ImageVary _imageCurrentZoom;
        HistogramImages _histogramImages;

        /// <summary>
        /// The dispatcher may be null, and then no event is raised and no render callback runs,
        /// although the cached fields are still updated.
        /// </summary>
        readonly IDispatcher _dispatcher;
        readonly IUIController _uiController;
        readonly ImageState _imageState;
        readonly HistogramWrapper _histogramWrapper;
    }
}
