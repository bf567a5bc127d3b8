/*
 * Returns the manager's luminosity mask, or null when the manager is null.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class GetLuminosityMaskOperation : ProcessingOperationWaitable<IMiplMaskImage>
    {
        protected override IMiplMaskImage ExecuteOperation(IProcessingExtended processingManager)
        {
            return processingManager?.GetLuminosityMask();
        }
    }
}
