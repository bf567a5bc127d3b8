/*
 * Forces the manager to apply density and feather, then returns true.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Mask
{
    internal class ForceDensityFeatherApplyingOperation : ProcessingOperationWaitable<bool>
    {
        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.ForceDensityFeatherApplying();

            return true;
        }
    }
}
