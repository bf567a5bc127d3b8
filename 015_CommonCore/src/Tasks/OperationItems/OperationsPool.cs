namespace Common.Core.Tasks.OperationItems
{
    public class OperationsPool
    {
    }
}
