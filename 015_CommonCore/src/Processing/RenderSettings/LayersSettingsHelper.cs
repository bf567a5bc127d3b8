using System;
using System.Drawing;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Point = System.Windows.Point;

namespace Common.Core.Processing.RenderSettings
{
    /// <summary>
    /// Render settings for the views of the edited image. The engine renders the image as the
    /// file holds it; the views turn it, so rectangles and sizes are turned back here.
    /// </summary>
    public class LayersSettingsHelper
    {
        private bool _isLensCorrectionPreview;

        /// <summary>
        /// While lens correction is being changed, previews show its correction.
        /// </summary>
        public void SetIsLensCorrectionPreviewFlag(string effectName, string paramName)
        {
            _isLensCorrectionPreview = effectName == DevelopParameters.MiplEffectName;
        }

        /// <summary>
        /// The whole image at the size that fits the view; histograms come with every fitted
        /// render.
        /// </summary>
        public RenderSetting CreateRenderSettingForFitToScreen(IImageState imageState, ProcessingRenderEnum processingRender, Size imageSize, bool isAbortable)
        {
            var flipRotateInfo = GetFlipRotateInfo(imageState);
            var size = ToSource(imageState.GetFitToScreenImageSize(imageSize), flipRotateInfo);
            var roi = new Rectangle(System.Drawing.Point.Empty, ToSource(imageSize, flipRotateInfo));
            return Create(processingRender | ProcessingRenderEnum.RenderHistogram, roi, size, flipRotateInfo, isAbortable, false);
        }

        /// <summary>
        /// The part of the image that the zoom view shows, at the zoom scale.
        /// </summary>
        public RenderSetting CreateRenderSettingForZoom(IImageState imageState, bool isAbortable)
        {
            return CreateRenderSettingForZoom(imageState, ProcessingRenderEnum.NoSpecialFlag, isAbortable);
        }

        public RenderSetting CreateRenderSettingForZoom(IImageState imageState, ProcessingRenderEnum processingRender, bool isAbortable)
        {
            var flipRotateInfo = GetFlipRotateInfo(imageState);
            var roi = ToSource(imageState.GetVisibleImageRect(), imageState.GetImageSize(), flipRotateInfo);
            var size = ToSource(imageState.GetZoomImageSize(), flipRotateInfo);
            return Create(processingRender, roi, size, flipRotateInfo, isAbortable, false);
        }

        /// <summary>
        /// A quick, small render of the whole image shown while a value is being dragged.
        /// </summary>
        public RenderSetting CreateRenderSettingForLow(IImageState imageState)
        {
            var flipRotateInfo = GetFlipRotateInfo(imageState);
            var imageSize = imageState.GetImageSize();
            var roi = new Rectangle(System.Drawing.Point.Empty, ToSource(imageSize, flipRotateInfo));
            var size = ToSource(imageState.GetLowImageSize(imageSize), flipRotateInfo);
            return Create(ProcessingRenderEnum.NoSpecialFlag, roi, size, flipRotateInfo, true, true);
        }

        /// <summary>
        /// The zoom view has its own render only when the image is not fitted to the view.
        /// </summary>
        public bool IsCanProcessingZoom(IImageState imageState)
        {
            return imageState.ImageStateInfo.ZoomMode != ZoomModeEnum.Fit;
        }

        internal RenderSetting Create(ProcessingRenderEnum processingRender, Rectangle roi, Size size, FlipRotateInfo flipRotateInfo, bool isAbortable, bool isPreviewQuality,
            bool isApplyCrop = true, bool isExportMode = false)
        {
            var settings = new ImageProcessorSettingsWrapper
            {
                ProcessingROI = roi,
                ProcessingSize = size,
                FinalRect = Rectangle.Empty,
                IsApplyCrop = isApplyCrop,
                IsExportMode = isExportMode,
                IsLensCorrectionPreview = _isLensCorrectionPreview,
                IsPreviewQuality = isPreviewQuality,
                IsUseCache = !isExportMode
            };
            return new RenderSetting(processingRender, settings, size, flipRotateInfo, isAbortable);
        }

        internal static FlipRotateInfo GetFlipRotateInfo(IImageState imageState)
        {
            return imageState.ImageStateInfo.FlipRotateInfo ?? new FlipRotateInfo();
        }

        /// <summary>
        /// A size as the view shows it, turned back to the size the file holds.
        /// </summary>
        internal static Size ToSource(Size size, FlipRotateInfo flipRotateInfo)
        {
            var isQuarterTurn = flipRotateInfo.Angle == RotationAngle.Rotate90 || flipRotateInfo.Angle == RotationAngle.Rotate270;
            return isQuarterTurn ? new Size(size.Height, size.Width) : size;
        }

        /// <summary>
        /// A rectangle of the shown image, in the file's own orientation.
        /// </summary>
        internal static Rectangle ToSource(Rectangle rectangle, Size shownSize, FlipRotateInfo flipRotateInfo)
        {
            if (shownSize.Width <= 0 || shownSize.Height <= 0)
            {
                return rectangle;
            }

            var sourceSize = ToSource(shownSize, flipRotateInfo);
            var first = FlipRotateHelper.InvertFlipRotateTransformPoint(new Point((double)rectangle.Left / shownSize.Width, (double)rectangle.Top / shownSize.Height), flipRotateInfo);
            var second = FlipRotateHelper.InvertFlipRotateTransformPoint(new Point((double)rectangle.Right / shownSize.Width, (double)rectangle.Bottom / shownSize.Height), flipRotateInfo);
            var left = (int)Math.Round(Math.Min(first.X, second.X) * sourceSize.Width);
            var top = (int)Math.Round(Math.Min(first.Y, second.Y) * sourceSize.Height);
            var right = (int)Math.Round(Math.Max(first.X, second.X) * sourceSize.Width);
            var bottom = (int)Math.Round(Math.Max(first.Y, second.Y) * sourceSize.Height);
            return Rectangle.FromLTRB(left, top, right, bottom);
        }
    }
}
