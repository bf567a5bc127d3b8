/*
 * Base for clone-and-stamp operations whose CanExecute passes only when the manager is a
 * ProcessingCloneAndStamp; a null manager fails the type test too.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;

namespace Common.Core.Operations.CloneAndStamp
{
    public abstract class CloneAndStampOperationBase<T> : ProcessingOperationWaitable<T> 
    {
        protected bool CanExecute(IProcessingExtended processing)
        {
            return processing is ProcessingCloneAndStamp;
        }
    }
}
