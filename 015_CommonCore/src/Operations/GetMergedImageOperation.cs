using System.Drawing;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations
{
    /// <summary>
    /// Renders all layers of the processing into one image of the given size.
    /// </summary>
    internal class GetMergedImageOperation : ProcessingOperationWaitable<IMiplImage>
    {
        private readonly Size _imageSize;

        public GetMergedImageOperation(Size imageSize)
        {
            _imageSize = imageSize;
        }

        protected override IMiplImage ExecuteOperation(IProcessingExtended processingManager)
        {
            return processingManager?.GetCurrentImage(_imageSize);
        }
    }
}
