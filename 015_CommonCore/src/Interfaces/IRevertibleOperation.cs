using System.Threading.Tasks;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// An undoable operation: SetState puts back the state it is to start from, and running it
    /// gives the operation and state that undo it in turn.
    /// </summary>
    public interface IRevertibleOperation
    {
        object GetTarget();

        void SetState(IMemento state);

        Task<IRevertibleOperationResult> ExecuteAsync();
    }

    /// <summary>
    /// An undoable operation on a target whose state is a TDTO, carried out through a TManager.
    /// </summary>
    public interface IRevertibleOperation<TDTO, TManager> : IRevertibleOperation
    {
    }
}
