/*
 * Holds a document error code together with flags telling whether orientation and crop changed.
 */
using Common.Core.DataModels.History;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.HistoryStep
{

    public struct DeserializeLayersResult
    {
        public DocumentErrorsEnum DocumentErrors {get;set;}
        public bool OrientationChanged { get; set; }
        public bool CropChanged { get; set; }
    }
}
