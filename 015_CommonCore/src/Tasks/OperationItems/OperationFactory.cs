/*
 * Wraps delegates as IOperationItem objects that an operations processor can queue and run by
 * priority. The awaitable forms subscribe a TaskCompletionSource to the item's completed, canceled
 * and failed events, so the caller can await the item's outcome.
 */
using System;
using System.Threading.Tasks;

namespace Common.Core.Tasks.OperationItems
{
    /// <summary>
    /// Wraps actions and functions as operations; the awaitable forms also give a task that ends
    /// as the operation does. A null action gives no operation.
    /// </summary>
    public static class OperationFactory
    {
        public static IOperationItem Create(Action action, int priority)
        {
            return Create(string.Empty, action, priority);
        }

        public static IOperationItem Create(string id, Action action, int priority)
        {
            // A null action gives null rather than an item, and OperationsPool.Enqueue ignores a
            // null operation.
            return action == null ? null : new OperationItem<object>(action, id, priority);
        }

        public static (IOperationItem, Task) CreateAwaitable(Action action, int priority)
        {
            return CreateAwaitable(string.Empty, action, priority);
        }

        public static (IOperationItem, Task) CreateAwaitable(string id, Action action, int priority)
        {
            // The action becomes a Func<object> that returns null, so the generic overload wires
            // the events for both forms. Its Task<object> is handed back as a plain Task.
            var (operation, task) = CreateAwaitable<object>(id, () =>
            {
                action();
                return null;
            }, priority);
            return (operation, task);
        }

        public static (IOperationItem, Task<T>) CreateAwaitable<T>(Func<T> func, int priority)
        {
            return CreateAwaitable(string.Empty, func, priority);
        }

        public static (IOperationItem, Task<T>) CreateAwaitable<T>(string id, Func<T> func, int priority)
        {
            // RunContinuationsAsynchronously stops code that awaits the task from running inline
            // on the thread that raises the operation's event.
            var completion = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            var operation = new OperationItem<T>(func, id, priority);
            // The handlers are attached before the operation is returned, so no outcome can be
            // raised unobserved. The Try forms keep only the first outcome; a later one is ignored
            // instead of throwing.
            operation.OperationCompleted += result => completion.TrySetResult(result);
            operation.OperationCanceled += () => completion.TrySetCanceled();
            operation.OperationFailed += exception => completion.TrySetException(exception);
            return (operation, completion.Task);
        }
    }
}
