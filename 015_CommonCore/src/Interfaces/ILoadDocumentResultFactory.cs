namespace Common.Core.Interfaces
{
    public interface ILoadDocumentResultFactory<T>
    {
    }
}
