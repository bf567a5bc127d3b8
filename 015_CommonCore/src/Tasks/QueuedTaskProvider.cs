using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using Common.Core.Interfaces;
using Common.Core.Tasks.OperationItems;

namespace Common.Core.Tasks
{
    /// <summary>
    /// Queued tasks provider
    /// </summary>
    [DebuggerNonUserCode]
    public class QueuedTaskProvider : ITaskProvider, IItemsProvider<Action>
    {
        #region Fields

        private readonly ConcurrentQueue<Action> _tasksQueue = new ConcurrentQueue<Action>();

        #endregion

        #region Implementation of ITaskProvider

        /// <summary>
        /// Occurs when a new task is available
        /// </summary>
        public event Action NextItemAvailable;

        /// <summary>
        /// Returns true if the queue is empty and provides no more tasks, false otherwise.
        /// </summary>
        public bool IsEmpty => _tasksQueue.IsEmpty;

        /// <summary>
        /// Returns next task
        /// </summary>
        public Action GetNext()
        {
#pragma warning disable S1117 // Local variables should not shadow class fields
            // A failed dequeue leaves the action null, so an empty queue yields null rather than
            // throwing.
            _tasksQueue.TryDequeue(out var action);
#pragma warning restore S1117 // Local variables should not shadow class fields
            return action;
        }

        /// <summary>
        /// Tries to get next task
        /// </summary>
        public bool TryGetNext(out Action operation)
        {
            operation = GetNext();
            // Null means the queue was empty at the moment of the call; tasks added afterwards are
            // seen on the next call.
            return operation != null;
        }

        /// <summary>
        /// Adds task to the internal queue
        /// </summary>
        public void AddTask(Action task)
        {
            // Null tasks are dropped so that a null from GetNext always means the queue is empty,
            // and no event is raised for them.
            if (task == null)
                return;

            _tasksQueue.Enqueue(task);
            // trigger NextItemAvailable event
            NextItemAvailable?.Invoke();
        }

        #endregion
    }
}
