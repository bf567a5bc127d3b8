using System;

namespace Common.Core.Tasks.OperationItems
{
    /// <summary>
    /// A source of work items that tells when a new one is available.
    /// </summary>
    public interface IItemsProvider<T>
    {
        event Action NextItemAvailable;

        bool IsEmpty { get; }

        T GetNext();

        bool TryGetNext(out T item);
    }
}
