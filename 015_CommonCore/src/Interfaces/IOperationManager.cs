/*
 * Extends IOperationFactory with adding, executing, undoing, redoing and clearing recorded
 * operations. CanUndo and CanRedo report whether Undo and Redo have anything to act on.
 */
using System.Threading.Tasks;

namespace Common.Core.Interfaces
{
    public interface IOperationManager : IOperationFactory
    {
        /// <summary>
        /// Clears undo and redo stacks
        /// </summary>
        void Add<D, M>(IRevertibleOperation<D, M> operation, IMemento memento);

        Task ExecuteAsync<D, M>(IRevertibleOperation<D, M> operation);

        bool CanUndo();

        bool CanRedo();

        /// <summary>
        /// doClearRedoStack defaults to false.
        /// </summary>
        void Undo(bool doClearRedoStack = false);

        void Redo();

        void Clear();

        void Remove<T> (T obj) where T:IStatefullObject;
    }
}
