/*
 * Result of parsing a history step: the error code, its text, and a success flag derived from the
 * code.
 */
using Common.Core.Interfaces.History;
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels.History
{
	public class HistoryParseResult : IHistoryParseResult
	{
		public HistoryParseResult(DocumentErrorsEnum errorCode, string errorInfo)
		{
			ErrorCode = errorCode;
			ErrorInfo = errorInfo;
			// Computed once here, so IsSuccess is true only when the code equals
			// DocumentErrorsEnum.OK.
			IsSuccess = ErrorCode == DocumentErrorsEnum.OK;
		}

		/// <summary>
		/// Шаг прошел без ошибок
		/// </summary>
		public bool IsSuccess { get; }

		public DocumentErrorsEnum ErrorCode { get; }

		public string ErrorInfo { get; }
	}
}
