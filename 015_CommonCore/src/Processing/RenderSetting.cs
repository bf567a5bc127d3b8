using System;
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Processing
{
    /// <summary>
    /// One render request: the part of the image, the size to render it at, the extra outputs
    /// wanted and the orientation to show it in. Two settings are equal when they ask for the
    /// same render, so the queue can merge repeated requests.
    /// </summary>
    public class RenderSetting : IRenderSetting, IEquatable<RenderSetting>
    {
        private readonly bool _isRenderAbortable;

        public RenderSetting(ProcessingRenderEnum processingRender, ImageProcessorSettingsWrapper imageProcessorSettings, Size imageResultSize,
            FlipRotateInfo flipRotateInfo, bool isRenderAbortable)
        {
            ProcessingRender = processingRender;
            ImageProcessorSettings = imageProcessorSettings;
            ImageResultSize = imageResultSize;
            FlipRotateInfo = flipRotateInfo ?? new FlipRotateInfo();
            _isRenderAbortable = isRenderAbortable;
        }

        public ProcessingRenderEnum ProcessingRender { get; }

        public ImageProcessorSettingsWrapper ImageProcessorSettings { get; }

        public Size ImageResultSize { get; }

        public FlipRotateInfo FlipRotateInfo { get; }

        /// <summary>
        /// An abortable render may be dropped for a newer one with the same setting.
        /// </summary>
        public bool GetIsRenderAbortable()
        {
            return _isRenderAbortable;
        }

        /// <summary>
        /// The final rectangle is left out: the processing fills it in while rendering.
        /// </summary>
        public bool Equals(RenderSetting other)
        {
            if (other == null)
            {
                return false;
            }

            var a = ImageProcessorSettings;
            var b = other.ImageProcessorSettings;
            return ProcessingRender == other.ProcessingRender
                && ImageResultSize == other.ImageResultSize
                && FlipRotateInfo.GetImageOrientation() == other.FlipRotateInfo.GetImageOrientation()
                && _isRenderAbortable == other._isRenderAbortable
                && a.ProcessingROI == b.ProcessingROI
                && a.ProcessingSize == b.ProcessingSize
                && a.IsApplyCrop == b.IsApplyCrop
                && a.IsExportMode == b.IsExportMode
                && a.IsLensCorrectionPreview == b.IsLensCorrectionPreview
                && a.IsPreviewQuality == b.IsPreviewQuality
                && a.IsUseCache == b.IsUseCache;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RenderSetting);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = (int)ProcessingRender;
                hash = hash * 397 ^ ImageResultSize.GetHashCode();
                hash = hash * 397 ^ ImageProcessorSettings.ProcessingROI.GetHashCode();
                return hash * 397 ^ ImageProcessorSettings.ProcessingSize.GetHashCode();
            }
        }
    }
}
