using System.Collections.Generic;
using Common.Core.DataModels.History;
using Common.Core.Interfaces.History;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// What reading a saved document gave: its image, information and history.
    /// </summary>
    public interface IDeserializeDocumentResult : IHistoryParseResult
    {
        string ImagePath { get; }

        IDocumentInfo DocumentInfo { get; }

        List<HistoryStepInfo> HistorySteps { get; }

        ICacheManager CacheManager { get; }

        int ActiveHistoryStepIndex { get; }
    }
}
