namespace Common.Core.Interfaces
{
    public interface ILoadDocumentResult<T>
    {
    }
}
