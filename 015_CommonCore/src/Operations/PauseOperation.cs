using System;
using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    /// <summary>
    /// Runs a caller's function on the processing thread in its turn in the queue, so the queue
    /// waits while it runs.
    /// </summary>
    public class PauseOperation<T> : ProcessingOperationWaitable<T>
    {
        private readonly Func<IProcessingExtended, T> _function;

        public PauseOperation(Func<IProcessingExtended, T> function)
        {
            _function = function ?? throw new ArgumentNullException(nameof(function));
        }

        protected override T ExecuteOperation(IProcessingExtended processingManager)
        {
            return _function(processingManager);
        }
    }
}
