namespace Common.Core.Interfaces
{
    public interface IRevertibleOperationResult
    {
    }
}
