/*
 * Bundles one render's original, current and preview images, histograms and processing kinds; only
 * RenderID is fixed, taken from the operation ID at construction, while the rest are filled in
 * afterwards.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels
{
    public class RenderResult : IRenderResult
    {
        public ImageVary ImageOriginal { get; set; }
        public ImageVary ImageCurrent { get; set; }
        public ImageVary ImagePreview { get; set; }
        public HistogramImages HistogramImages { get; set; }
        public ProcessingTypeEnum ProcessingType { get; set; }
        public ProcessingRenderEnum ProcessingRender { get; set; }
        public long RenderID { get; private set; }
        public RenderResult(long operationID)
        {
            RenderID = operationID;
        }
    }
}
