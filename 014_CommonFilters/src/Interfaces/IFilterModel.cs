/*
 * Filter operations that an effect can drive: preview a parameter value or optional data, commit
 * either with or without a history entry, add the filter to the document when needed, and produce
 * its DTO.
 */
using Common.Core.Interfaces.Filters;
using MiplWrapper;

namespace Common.Filters.Interfaces
{
    public interface IFilterModel
    {
        void AddToDocumentIfNeed();
        void PreviewSetEffectParameter(IEffectDTO effectData, double value, OverlayPixelsTypeEnum pixelsType);
        void PreviewSetOptionalData(IEffectDTO effectData, object newOptionalData);
        void SetEffectParameter(IEffectDTO effectData, double value, bool saveToHistory);
        void SetOptionalData(IEffectDTO effectData, bool saveToHistory);
        IFilterDTO GetDTO();
    }
}
