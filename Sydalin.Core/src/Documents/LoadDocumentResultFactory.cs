/*
 * Creates LoadDocumentResult objects for code that holds only the factory interface, passing every
 * argument through unchanged.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;

namespace Sydalin.Core.Documents
{
    public class LoadDocumentResultFactory<T> : ILoadDocumentResultFactory<T>
    {
        public ILoadDocumentResult<T> CreateResult(bool isSuccess, DocumentErrorsEnum errorCode, string errorInfo, T document)
        {
            return new LoadDocumentResult<T>(isSuccess, errorCode, errorInfo, document);
        }
    }
}
