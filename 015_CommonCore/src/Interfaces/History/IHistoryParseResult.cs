using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.History
{
    /// <summary>
    /// The outcome of reading saved history.
    /// </summary>
    public interface IHistoryParseResult
    {
        bool IsSuccess { get; }

        DocumentErrorsEnum ErrorCode { get; }

        string ErrorInfo { get; }
    }
}
