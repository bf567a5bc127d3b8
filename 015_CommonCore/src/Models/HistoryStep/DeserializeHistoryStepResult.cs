/*
 * Result of applying a history step: the inherited error code and info, plus the layer position to
 * select and whether orientation changed.
 */
using Common.Core.DataModels.History;
using Common.Core.Interfaces.History;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.HistoryStep
{
    public class DeserializeHistoryStepResult : HistoryParseResult, IDeserializeHistoryStepResult
    {
        public DeserializeHistoryStepResult(DocumentErrorsEnum errorCode, string errorInfo)
            : base(errorCode, errorInfo)
        {
        }

        public int CurrentLayerPosition { get; set; }

        public bool OrientationCanged { get; set; }
    }
}
