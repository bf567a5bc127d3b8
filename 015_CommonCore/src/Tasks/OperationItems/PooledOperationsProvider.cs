using System;
using System.Diagnostics;

namespace Common.Core.Tasks.OperationItems
{
    /// <summary>
    /// Provides operations from OperationsPool
    /// </summary>
    [DebuggerNonUserCode]
    internal class PooledOperationsProvider : IOperationItemProvider, IItemsProvider<IOperationItem>
    {
        #region Fields

        private readonly OperationsPool _operationsPool;
        private readonly int _priority;

        #endregion

        #region Implementation of IOperationItemProvider

        /// <summary>
        /// Occurs when a new operation is available
        /// </summary>
        public event Action NextItemAvailable
        {
            // Subscribes to the pool only for the first handler, so the pool keeps one callback
            // per provider however many handlers are added.
            add
            {
                if (_nextItemAvailable == null)
                    Subscribe();

                _nextItemAvailable += value;
            }
            remove
            {
                // The pool callback is touched only when the last handler is removed.
                _nextItemAvailable -= value;

                if (_nextItemAvailable == null)
                    Unsubscribe();
            }
        }

        /// <summary>
        /// Returns true if provider is empty
        /// </summary>
        public bool IsEmpty => _operationsPool.IsEmpty(_priority);

        #endregion

        #region Private events

        private Action _nextItemAvailable;

        #endregion


        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public PooledOperationsProvider(OperationsPool operationsPool, int priority)
        {
            _operationsPool = operationsPool;
            _priority = priority;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets new operation
        /// </summary>
        public IOperationItem GetNext()
        {
            // The false argument is passed through to the pool unchanged; on failure operationItem
            // is left at its default value, null.
            _operationsPool.TryDequeue(out var operationItem, _priority, false);
            return operationItem;
        }

        /// <summary>
        /// Gets the next operation. Returns null if no next operation is available
        /// </summary>
        public bool TryGetNext(out IOperationItem operation)
        {
            return _operationsPool.TryDequeue(out operation, _priority, false);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Subscribes to OperationsPool events
        /// </summary>
        private void Subscribe()
        {
            // Listens only for operations of this provider's priority.
            _operationsPool.Subscribe(_priority, OnNextItemAvailable);
        }

        /// <summary>
        /// Unsubscribes from OperationsPool events
        /// </summary>
        private void Unsubscribe()
        {
            _operationsPool.Unsubscribe(_priority, OnNextItemAvailable);
        }

        /// <summary>
        /// Raised when a new operation obtained
        /// </summary>
        private void OnNextItemAvailable()
        {
            _nextItemAvailable?.Invoke();
        }

        #endregion
    }
}
