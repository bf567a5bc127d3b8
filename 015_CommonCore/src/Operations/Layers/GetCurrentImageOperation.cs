/*
 * Requests the current composed image at a given size from the manager. A null manager gives null,
 * so callers must check the returned image.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Core.Processing;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    internal class GetCurrentImageOperation : ProcessingOperationWaitable<IMiplImage>
    {
        private Size ImageSize { get; set; }

        public GetCurrentImageOperation(Size imageSize)
        {
            ImageSize = imageSize;
        }

        protected override IMiplImage ExecuteOperation(IProcessingExtended processingManager)
        {
            return processingManager?.GetCurrentImage(ImageSize);
        }
    }
}
