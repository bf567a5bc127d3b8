using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// The outcome of loading a document.
    /// </summary>
    public interface ILoadDocumentResult<T>
    {
        bool IsSuccess { get; }

        DocumentErrorsEnum ErrorCode { get; }
    }
}
