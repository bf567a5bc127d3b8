namespace Common.Core.Tasks.OperationItems
{
    public interface IOperationItem
    {
    }
}
