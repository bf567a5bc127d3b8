/*
 * Holds one effect parameter's names, its double value and its optional data, with converter
 * delegates that carry that value to and from the engine.
 */
using System;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// One parameter of a filter's effect as the editor sees it.
    /// </summary>
    public interface IEffectDTO
    {
        string EffectName { get; }

        string ParamName { get; }

        string Name { get; }

        double Value { get; }

        bool IsNonLinearForRaw { get; }

        OptionalDataTypes OptionalDataType { get; }

        EffectType EffectType { get; }

        object OptionalData { get; set; }

        string OptionalDataInfo { get; set; }

        /// <summary>
        /// ConverterToMipl turns the DTO into the engine's float, and ConverterToModel turns such a
        /// float back into a double with the DTO's help.
        /// </summary>
        Func<IEffectDTO, float> ConverterToMipl { get; }

        Func<float, IEffectDTO, double> ConverterToModel { get; }

        Func<double, string> GetHistoryValue { get; }

        bool IsEffectChanged();

        void ChangeState();

        object Clone();
    }
}
