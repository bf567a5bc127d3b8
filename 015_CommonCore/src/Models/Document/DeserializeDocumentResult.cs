/*
 * Carries the outcome of reading a saved document: the error code and info from the base result,
 * plus the image path, document info, history steps, cache manager and active step index, which
 * only code in the same assembly can set.
 */
using System.Collections.Generic;
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Document
{
    public class DeserializeDocumentResult : HistoryParseResult , IDeserializeDocumentResult
    {
        public DeserializeDocumentResult(DocumentErrorsEnum errorCode, string errorInfo) : base(errorCode, errorInfo)
        {
        }

        public string ImagePath { get; internal set; }

        public IDocumentInfo DocumentInfo { get; internal set; }

        public List<HistoryStepInfo> HistorySteps { get; internal set; }

        public ICacheManager CacheManager { get; internal set; }

        public int ActiveHistoryStepIndex { get; internal set; }
    }
}
