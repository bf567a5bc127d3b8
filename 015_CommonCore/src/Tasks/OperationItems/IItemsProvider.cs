namespace Common.Core.Tasks.OperationItems
{
    public interface IItemsProvider<T>
    {
    }
}
