/*
 * Describes one effect shown for a filter: its names and flags, plus calls to reset it, refresh it
 * from an effect DTO and an image document, and set its displayed value.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using MiplWrapper;

namespace Common.Filters.Interfaces
{
    public interface IEffectModel
    {
        string Name { get; }
        string ParamName { get; }
        string EffectName { get; }
        bool IsValueChanged { get; }
        bool IsHidden { get; }
        void Reset();
        void UpdateModel(IEffectDTO effect, IImageDocument document);
        void SetVisualValue(double value);
    }
}
