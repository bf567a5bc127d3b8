/*
 * Asks a ProcessingCloneAndStamp manager to finish the clone-and-stamp brush; other or null
 * managers are skipped, and true is returned in every case.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class FinishCloneAndStampBrushOperation : CloneAndStampOperationBase<bool>
    {
        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
               processingManager.FinishCloneAndStampBrush();
            }
            return true;
        }
    }


}
