namespace Common.Core.Interfaces
{
    /// <summary>
    /// An operation together with the state to restore before running it.
    /// </summary>
    public interface IRevertibleOperationResult
    {
        IRevertibleOperation Operation { get; }

        IMemento State { get; }
    }
}
