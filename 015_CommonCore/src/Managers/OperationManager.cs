/*
 * Keeps undo and redo histories of revertible operation results and moves entries between them by
 * re-running operations. Add and ExecuteAsync push onto the undo stack. Undo and Redo take the top
 * entry of one stack, restore its saved state into the operation, run the operation, and push the
 * new result onto the other stack. Clear, Remove and the undo/redo moves share one lock, while the
 * pushes from Add and ExecuteAsync do not take it. Factory calls are passed through to an injected
 * factory.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;

using Unity;

using Common.Core.Interfaces;

namespace Common.Core.Managers
{
    public class OperationManager : IOperationManager, IOperationFactory
    {
        #region Fields

        private readonly object _syncRoot;
        private readonly IOperationFactory _factory;
        /// <summary>
        /// Each entry pairs an operation with the state to restore before running it; the top entry
        /// is the next to undo.
        /// </summary>
        private readonly ConcurrentStack<IRevertibleOperationResult> _undoStack;
        private readonly ConcurrentStack<IRevertibleOperationResult> _redoStack;

        #endregion

        #region Constructors

        /// <summary>
        /// Unity uses this constructor when resolving the manager.
        /// </summary>
        [InjectionConstructor]
        public OperationManager(IOperationFactory factory)
        {
            _factory = factory;

            _undoStack = new ConcurrentStack<IRevertibleOperationResult>();
            _redoStack = new ConcurrentStack<IRevertibleOperationResult>();

            _syncRoot = new object();
        }

        #endregion

        #region IOperationManager members

        /// <summary>
        /// Records an already applied change with its saved state, without running the operation.
        /// </summary>
        public void Add<D, M>(IRevertibleOperation<D, M> operation, IMemento memento)
        {
            _undoStack.Push(new RevertibleOperationResult(operation, memento));
        }

        public async Task ExecuteAsync<D, M>(IRevertibleOperation<D, M> operation)
        {
            // With ConfigureAwait(false) the push may run on a thread-pool thread, outside the
            // lock.
            IRevertibleOperationResult result = await operation.ExecuteAsync().ConfigureAwait(false);
            _undoStack.Push(result);
        }

        public bool CanUndo()
        {
            // Only a snapshot; another thread may change the stack before the caller acts on it.
            return _undoStack.TryPeek(out _);
        }

        public bool CanRedo()
        {
            return _redoStack.TryPeek(out _);
        }

        public void Redo()
        {
            ChangeState(_redoStack, _undoStack);
        }

        /// <summary>
        /// With doClearRedoStack set, the redo stack is emptied after the move, including the entry
        /// just pushed, so the undone step cannot be redone.
        /// </summary>
        public void Undo(bool doClearRedoStack = false)
        {
            ChangeState(_undoStack, _redoStack);
            if (doClearRedoStack)
			{
                _redoStack.Clear();
			}
        }

        public void Clear()
        {
            lock (_syncRoot)
            {
                _undoStack.Clear();
                _redoStack.Clear();
            }
        }

        /// <summary>
        /// Drops every entry from both stacks whose operation target equals obj by Equals.
        /// </summary>
        public void Remove<T>(T obj)
            where T : IStatefullObject
        {
            lock (_syncRoot)
            {
                // Both stacks are filtered under the lock so no entry moves between them
                // mid-rebuild. ConcurrentStack enumerates top first and PushRange pushes in array
                // order, so the filtered entries are reversed to keep each stack's order.
                var keptUndo = _undoStack
                    .Where(x => !x.Operation.GetTarget().Equals(obj))
                    .Reverse()
                    .ToArray();

                var keptRedo = _redoStack
                    .Where(x => !x.Operation.GetTarget().Equals(obj))
                    .Reverse()
                    .ToArray();

                _undoStack.Clear();
                _redoStack.Clear();

                if (keptUndo.Any())
                {
                    _undoStack.PushRange(keptUndo);
                }

                if (keptRedo.Any())
                {
                    _redoStack.PushRange(keptRedo);
                }
            }
        }

        /// <summary>
        /// An empty source makes this a no-op. The source entry is popped only after its operation
        /// has run and the result has reached target. On cancellation the entry stays and nothing
        /// is pushed, and any other exception leaves the method with the entry still in place.
        /// </summary>
        private void ChangeState(ConcurrentStack<IRevertibleOperationResult> source, ConcurrentStack<IRevertibleOperationResult> target)
        {
            lock (_syncRoot)
            {
                bool isOk = false;

                try
                {
                    if (source.TryPeek(out IRevertibleOperationResult sourceResult))
                    {
                        sourceResult.Operation.SetState(sourceResult.State);
                        // Blocks on the async operation while holding the lock, so undo and redo
                        // never overlap. GetResult throws a cancellation unwrapped, for the catch
                        // below.
                        IRevertibleOperationResult targetResult = sourceResult.Operation.ExecuteAsync().GetAwaiter().GetResult();
                        target.Push(targetResult);
                        isOk = true;
                    }
                }
                catch (OperationCanceledException) { /* Do not remove element in that case */ }

                if (isOk)
				{
                    source.TryPop(out _);
				}
            }
        }
        #endregion

        #region IOperationFactory members

        public IRevertibleOperation<TDTO, TManager> CreateOperation<TOperation, TDTO, TManager>(
            IStatefullObject<TDTO> target,
            IMemento<TDTO> state,
            TManager manager)
            where TOperation : IRevertibleOperation<TDTO, TManager>, new()
        {
            // Passed straight to the injected factory.
            return _factory.CreateOperation<TOperation, TDTO, TManager>(target, state, manager);
        }

        #endregion
    }
}
