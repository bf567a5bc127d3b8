/*
 * Asks a ProcessingCloneAndStamp manager to cancel the clone-and-stamp preview; other or null
 * managers are skipped, and the operation still reports true in every case.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.CloneAndStamp
{
    internal class CancelPreviewCloneAndStampOperation : CloneAndStampOperationBase<bool> 
    {
        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
                processingManager.CancelPreviewCloneAndStamp();
            }

            return true;
        }
    }
}
