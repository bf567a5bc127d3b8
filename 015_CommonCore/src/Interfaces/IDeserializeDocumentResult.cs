namespace Common.Core.Interfaces
{
    public interface IDeserializeDocumentResult
    {
    }
}
