/*
 * Builds a revertible operation of a type with a parameterless constructor, from a stateful
 * target, a memento and a manager.
 */
namespace Common.Core.Interfaces
{
    public interface IOperationFactory
    {
        IRevertibleOperation<TDTO, TManager> CreateOperation<TOperation, TDTO, TManager>(IStatefullObject<TDTO> target, IMemento<TDTO> state, TManager manager) where TOperation : IRevertibleOperation<TDTO, TManager>, new();
    }
}
