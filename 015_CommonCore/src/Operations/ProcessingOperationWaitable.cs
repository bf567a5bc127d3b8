using System;
using System.Threading.Tasks;
using Common.Core.Interfaces;

namespace Common.Core.Operations
{
    /// <summary>
    /// Queued operation whose result the caller can await through Task.
    /// </summary>
    public abstract class ProcessingOperationWaitable<T> : ProcessingOperation
    {
        private readonly TaskCompletionSource<T> _taskCompletionSource = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task<T> Task => _taskCompletionSource.Task;

        /// <summary>
        /// The same operation goes to every processing of a document, and each one runs it; the
        /// first result completes the task. A cancelled operation runs nowhere.
        /// </summary>
        public override void Execute(IProcessingExtended processingManager)
        {
            if (_taskCompletionSource.Task.IsCanceled)
            {
                return;
            }

            try
            {
                _taskCompletionSource.TrySetResult(ExecuteOperation(processingManager));
            }
            catch (OperationCanceledException)
            {
                _taskCompletionSource.TrySetCanceled();
            }
            catch (Exception ex)
            {
                _taskCompletionSource.TrySetException(ex);
            }
        }

        /// <summary>
        /// The operation will not run: its task ends as cancelled.
        /// </summary>
        public void Cancel()
        {
            _taskCompletionSource.TrySetCanceled();
        }

        protected abstract T ExecuteOperation(IProcessingExtended processingManager);
    }
}
