namespace Common.Core.Tasks.OperationItems
{
    /// <summary>
    /// A source of operations for an operations processor.
    /// </summary>
    public interface IOperationItemProvider : IItemsProvider<IOperationItem>
    {
    }
}
