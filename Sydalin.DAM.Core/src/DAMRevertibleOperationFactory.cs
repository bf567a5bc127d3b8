using Common.Core.Interfaces;

namespace Sydalin.DAM.Core
{
    /// <summary>
    /// Makes the catalog side's undoable operations: a new operation of the type, set to the
    /// state it is to bring back.
    /// </summary>
    public class DAMRevertibleOperationFactory : IOperationFactory
    {
        public IRevertibleOperation<TDTO, TManager> CreateOperation<TOperation, TDTO, TManager>(IStatefullObject<TDTO> target, IMemento<TDTO> state, TManager manager)
            where TOperation : IRevertibleOperation<TDTO, TManager>, new()
        {
            TOperation operation = new TOperation();
            operation.SetState(state);
            return operation;
        }
    }
}
