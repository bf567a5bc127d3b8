/*
 * Holds the operation and memento that a run returns for undoing it; both are read-only once the
 * constructor sets them.
 */
using Common.Core.Interfaces;

namespace Common.Core.Managers
{
    public class RevertibleOperationResult : IRevertibleOperationResult
    {
        public RevertibleOperationResult(IRevertibleOperation operation, IMemento state)
        {
            Operation = operation;
            State = state;
        }

        public IRevertibleOperation Operation { get; }

        public IMemento State { get; }
    }
}
