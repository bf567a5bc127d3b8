/*
 * When the queue runs it, this operation hands the stored orientation to the manager's
 * SetImageOrientation; a null manager makes it a no-op.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations
{
    internal class SetImageOrientationOperation : ProcessingOperation
    {
        private readonly ImageOrientationEnum _imageOrientation;

        public SetImageOrientationOperation(ImageOrientationEnum imageOrientation)
        {
            _imageOrientation = imageOrientation;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetImageOrientation(_imageOrientation);
        }
    }
}
