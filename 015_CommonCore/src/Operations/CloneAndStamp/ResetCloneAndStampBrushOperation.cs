/*
 * Asks a ProcessingCloneAndStamp manager to reset the clone-and-stamp brush; other or null
 * managers are skipped, and true is returned either way.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class ResetCloneAndStampBrushOperation : CloneAndStampOperationBase<bool>
    {
        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.ResetCloneAndStampBrush();
            }
            return true;
        }
    }
}
