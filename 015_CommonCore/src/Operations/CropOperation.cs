using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    /// <summary>
    /// Sets the crop of the processing; a null crop removes it.
    /// </summary>
    internal class CropOperation : ProcessingOperation
    {
        private readonly ICropAdjustment _cropAdjustment;

        public CropOperation(ICropAdjustment cropAdjustment)
        {
            _cropAdjustment = cropAdjustment;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetCropDescription(_cropAdjustment);
        }
    }
}
