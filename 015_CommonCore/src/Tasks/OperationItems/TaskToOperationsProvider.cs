using System;
using Common.Core.Interfaces;

namespace Common.Core.Tasks.OperationItems
{
    /// <summary>
    /// Adapter, converting ITaskItems to IOperationItems
    /// </summary>
    public class TaskToOperationsProvider : IOperationItemProvider, IItemsProvider<IOperationItem>
    {
        #region Fields

        private readonly ITaskProvider _taskProvider;
        private readonly int _taskPriority;

        #endregion

        #region Implementation of IOperationItemProvider

        /// <summary>
        /// Occurs when new item is available
        /// </summary>
        public event Action NextItemAvailable;

        /// <summary>
        /// Returns true when the provider is empty
        /// </summary>
        public bool IsEmpty { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public TaskToOperationsProvider(ITaskProvider taskProvider, int taskPriority)
        {
            _taskProvider = taskProvider;
            // This adapter stays subscribed for the whole lifetime of the task provider.
            _taskProvider.NextItemAvailable += OnNextTaskAvailable;
            _taskPriority = taskPriority;
        }

        #endregion

        #region Implementation of IOperationItemProvider

        /// <summary>
        /// Gets new operation
        /// </summary>
        public IOperationItem GetNext()
        {
            // Every task is given the same priority that was fixed at construction.
            return OperationFactory.Create(_taskProvider.GetNext(), _taskPriority);
        }

        /// <summary>
        /// Gets the next operation. Returns null if no next operation is available
        /// </summary>
        public bool TryGetNext(out IOperationItem operation)
        {
            // Relies on OperationFactory returning null when the task is null, which is what ends
            // the processor's drain loop.
            operation = OperationFactory.Create(_taskProvider.GetNext(), _taskPriority);
            return operation != null;
        }

        #endregion

        #region Private methods

        private void OnNextTaskAvailable()
        {
            NextItemAvailable?.Invoke();
        }

        #endregion
    }
}
