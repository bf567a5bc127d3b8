namespace Common.Core.Interfaces
{
    /// <summary>
    /// An object whose state undoable operations change; the operation manager can forget every
    /// operation on it.
    /// </summary>
    public interface IStatefullObject
    {
    }

    /// <summary>
    /// A stateful object whose state is carried as a DTO of type T.
    /// </summary>
    public interface IStatefullObject<T> : IStatefullObject
    {
    }
}
