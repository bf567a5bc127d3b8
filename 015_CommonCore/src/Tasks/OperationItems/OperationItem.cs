using System;
using System.Diagnostics;

namespace Common.Core.Tasks.OperationItems
{
    /// <summary>
    /// Represents an operation
    /// </summary>
    [DebuggerNonUserCode]
    internal class OperationItem<T> : IOperationItem
    {
        #region Fields

        private readonly Func<T> _func;

        #endregion

        #region Implementation of IOperationItem

        /// <summary>
        /// Occurs when an operation is completed
        /// </summary>
        public event Action<T> OperationCompleted;

        /// <summary>
        /// Occurs when an operation is canceled
        /// </summary>
        public event Action OperationCanceled;

        /// <summary>
        /// Occurs when an operation is failed
        /// </summary>
        public event Action<Exception> OperationFailed;

        /// <summary>
        /// Operation Id
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Item priority
        /// </summary>
        public int Priority { get; internal set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="action">Action</param>
        /// <param name="priority">Operation priority</param>
        public OperationItem(Action action, int priority)
            : this(ActionToFunc(action), string.Empty, priority)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="action">Action</param>
        /// <param name="id">Item Id</param>
        /// <param name="priority">Operation priority</param>
        public OperationItem(Action action, string id, int priority)
            : this(ActionToFunc(action), id, priority)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="func">Func</param>
        /// <param name="priority">Operation priority</param>
        public OperationItem(Func<T> func, int priority)
            : this(func, string.Empty, priority)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="func">Func</param>
        /// <param name="id">Item Id</param>
        /// <param name="priority">Operation priority</param>
        public OperationItem(Func<T> func, string id, int priority)
        {
            // The func is not null-checked here; a null func causes Execute to throw, and the
            // processor reports that as a failure.
            _func = func;
            Id = id;
            Priority = priority;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Executes the operation;
        /// </summary>
        public void Execute()
        {
            // If _func throws, OperationCompleted is not raised; the caller reports the exception
            // through the canceled or failed event instead.
            var result = _func.Invoke();
            OperationCompleted?.Invoke(result);
        }

        /// <summary>
        /// Raises Canceled event
        /// </summary>
        public void RaiseOperationCanceled()
        {
            OperationCanceled?.Invoke();
        }

        /// <summary>
        /// Raises Failed event
        /// </summary>
        public void RaiseOperationFailed(Exception exception)
        {
            OperationFailed?.Invoke(exception);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Adapts an Action so it can be stored as a Func&lt;T&gt;; OperationCompleted then
        /// receives default(T), for example null or 0.
        /// </summary>
        private static Func<T> ActionToFunc(Action func)
        {
            return () =>
            {
                func.Invoke();
                return default(T);
            };
        }

        #endregion
    }
}
