/*
 * Asks a ProcessingCloneAndStamp manager to cancel the clone-and-stamp brush; any other manager,
 * or null, is skipped, and the result is true either way.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class CancelCloneAndStampBrushOperation : CloneAndStampOperationBase<bool>
    {
        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.CancelCloneAndStampBrush();
            }
            return true;
        }
    }
}
