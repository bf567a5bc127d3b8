/*
 * Declares the holder of a document's rendered images: original and current, each also at zoom,
 * plus a zoomed part, with events for their changes and for position, scale, zoom mode, compare
 * visibility and histograms. SetupRender hands it the image storage, processing manager, flip and
 * rotate service and a cancellation token, and GetCancellationToken exposes a token.
 */
using Common.Core.Managers;
using Common.Core.DataModels;
using Common.Core.Models.Image;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using System.Threading;
using System.Windows;
using System;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Keeps the latest rendered images of a document and tells the views when they change.
    /// </summary>
    public interface IRenderManager
    {
        MoveManager MoveManager { get; }

        IFlipRotateImageService FlipRotateImageService { get; }

        IImageState ImageState { get; }

        IImageStorage ImageStorage { get; }

        event Action<ImageVary> ImageOriginalChanged;

        event Action<ImageVary> ImageCurrentChanged;

        event Action<ImageVary> ImageOriginalZoomChanged;

        event Action<ImageVary> ImageCurrentZoomChanged;

        event Action<ImageVary> ImageCurrentPartZoomChanged;

        /// <summary>
        /// Besides the events, each image has a settable Func taking the image and a long and
        /// returning a nullable long, so each image has one handler that answers with a value.
        /// </summary>
        Func<ImageVary, long, long?> RenderImageOriginalChanged { get; set; }

        Func<ImageVary, long, long?> RenderImageCurrentChanged { get; set; }

        Func<ImageVary, long, long?> RenderImageOriginalZoomChanged { get; set; }

        Func<ImageVary, long, long?> RenderImageCurrentZoomChanged { get; set; }

        Func<ImageVary, long, long?> RenderImageCurrentPartZoomChanged { get; set; }

        event Action<System.Windows.Point> PositionChanged;

        event Action<double> ScaleChanged;

        event Action<double> FitToScreenScaleChanged;

        event Action<ZoomModeEnum> ZoomModeChanged;

        event Action<bool> IsCompareVisibleChanged;

        event Action<Size> ImagesGridSizeChanged;

        event Action<ImageStateInfo> ImageStateInfoChanged;

        event Action ImageUpdating;

        event Action ImageUpdated;

        event Action<HistogramImages> HistogramImagesChanged;

        void SetupRender(IImageStorage imageStorage, IProcessingManager processingManager, IFlipRotateImageService flipRotateImageService, CancellationToken cancellationToken);

        CancellationToken GetCancellationToken();

        void ClearRender();

        ImageVary GetImageOriginal();

        ImageVary GetImageCurrent();

        ImageVary GetImageOriginalZoom();

        ImageVary GetImageCurrentZoom();

        /// <summary>
        /// The Render calls return a nullable long, while the Get calls return the image itself.
        /// </summary>
        long? RenderImageCurrentZoom();

        long? RenderImageOriginal();

        long? RenderImageCurrent();

        long? RenderImageOriginalZoom();

        HistogramImages GetHistogramImages();

        /// <summary>
        /// Takes a WPF BitmapSource, the same type HistogramWrapper draws from.
        /// </summary>
        void GenerateHistogram(System.Windows.Media.Imaging.BitmapSource bitmapImage);

        void SetImageOrientation(FlipRotateInfo flipRotateInfo);

        void UpdateImageStateInfo();
    }
}
