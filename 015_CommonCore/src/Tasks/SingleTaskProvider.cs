using System;
using System.Diagnostics;
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.Tasks.OperationItems;

namespace Common.Core.Tasks
{
    /// <summary>
    /// Task provider for storing one task
    /// </summary>
    [DebuggerNonUserCode]
    public class SingleTaskProvider : ITaskProvider, IItemsProvider<Action>
    {
        #region Fields

        private Action _nextTask;

        #endregion

        #region Implementation of ITaskProvider

        /// <summary>
        /// Occurs when a new task is available
        /// </summary>
        public event Action NextItemAvailable;

        /// <summary>
        /// Returns true if the stored task is null and provides no more tasks, false otherwise
        /// </summary>
        public bool IsEmpty => _nextTask == null;

        /// <summary>
        /// Returns next task
        /// </summary>
        public Action GetNext()
        {
            // Atomically takes the stored task and clears the slot, so two callers never both
            // receive the same task.
            return Interlocked.Exchange(ref _nextTask, null);
        }

        /// <summary>
        /// Tries to get next task
        /// </summary>
        public bool TryGetNext(out Action operation)
        {
            operation = GetNext();
            return operation != null;
        }

        /// <summary>
        /// Replace current stored task with new one
        /// </summary>
        public void SetNextTask(Action task)
        {
            // Ignoring null keeps the slot's rule that null means empty, and avoids raising the
            // event with nothing stored.
            if (task == null)
                return;

            // Replaces any task that has not been taken yet; the earlier task is discarded and
            // never runs.
            Interlocked.Exchange(ref _nextTask, task);
            // trigger NextItemAvailable event
            NextItemAvailable?.Invoke();
        }

        #endregion
    }
}
