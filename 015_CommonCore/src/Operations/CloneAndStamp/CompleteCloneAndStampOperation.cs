/*
 * Fetches the full clone-and-stamp result image when the manager is a ProcessingCloneAndStamp; any
 * other or null manager yields null, so callers must handle a null image.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.CloneAndStamp
{
    public class CompleteCloneAndStampOperation : CloneAndStampOperationBase<IMiplImage>
    {
        protected override IMiplImage ExecuteOperation(IProcessingExtended processingManager)
        {
            if (CanExecute(processingManager))
            {
               return processingManager.GetCloneAndStampFullResult();
            }

            return null;
        }
    }


}
