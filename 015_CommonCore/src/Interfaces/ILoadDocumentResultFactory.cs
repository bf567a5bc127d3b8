using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Builds the outcome of loading a document of type T.
    /// </summary>
    public interface ILoadDocumentResultFactory<T>
    {
        ILoadDocumentResult<T> CreateResult(bool isSuccess, DocumentErrorsEnum errorCode, string errorInfo, T document);
    }
}
