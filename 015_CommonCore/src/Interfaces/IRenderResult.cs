/*
 * Declares the images, histogram images, processing type and render kind of one pass, all settable
 * except RenderID.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// What one render pass produced.
    /// </summary>
    public interface IRenderResult
    {
        ImageVary ImageOriginal { get; set; }

        ImageVary ImageCurrent { get; set; }

        ImageVary ImagePreview { get; set; }

        HistogramImages HistogramImages { get; set; }

        ProcessingTypeEnum ProcessingType { get; set; }

        ProcessingRenderEnum ProcessingRender { get; set; }

        /// <summary>
        /// Get-only, unlike the rest, so callers can read it but not reassign it.
        /// </summary>
        long RenderID { get; }
    }
}
