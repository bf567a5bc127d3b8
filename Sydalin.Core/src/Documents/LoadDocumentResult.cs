/*
 * Immutable record of one load attempt. It holds the success flag, error code, error text and
 * document, all set once in the constructor, so a failed load can still carry the document it was
 * loading into.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Sydalin.Core.Documents
{
    /// <summary>
    /// How loading a document went, with the document loaded.
    /// </summary>
    public class LoadDocumentResult<T> : ILoadDocumentResult<T>
    {
        public LoadDocumentResult(bool isSuccess, DocumentErrorsEnum errorCode, string errorInfo, T document)
        {
            IsSuccess = isSuccess;
            ErrorCode = errorCode;
            ErrorInfo = errorInfo;
            Document = document;
        }

        public bool IsSuccess { get; }

        public DocumentErrorsEnum ErrorCode { get; }

        public string ErrorInfo { get; }

        public T Document { get; }
    }
}
