using System;
using System.Collections.Generic;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;

namespace Common.Core.DTO
{
    /// <summary>
    /// One parameter of an engine effect inside a filter: its model value, limits, default and
    /// the converters between model, engine and slider values.
    /// </summary>
    public class EffectDTO : IEffectDTO, IEffectMIPL, ICloneable
    {
        public EffectDTO(string numberFormat = null)
        {
            NumberFormat = numberFormat;
            State = Guid.NewGuid();
        }

        public string NumberFormat { get; }

        public uint LayerID { get; set; }

        public uint FilterID { get; set; }

        public uint EffectID { get; set; }

        public string EffectName { get; set; }

        public string ParamName { get; set; }

        public string Name { get; set; }

        public double Value { get; set; }

        public double Default { get; set; }

        public double DefaultForNonlinearRaw { get; set; }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        public bool IsNonLinearForRaw { get; set; }

        public bool IsHidden { get; set; }

        public bool DoNotReset { get; set; }

        public EffectType EffectType { get; set; }

        public List<string> SliderBackgroundList { get; set; }

        public OptionalDataTypes OptionalDataType { get; set; }

        public object OptionalData { get; set; }

        public object OptionalDataDefault { get; set; }

        public string OptionalDataInfo { get; set; }

        public Guid State { get; private set; }

        /// <summary>
        /// Model value to the value the engine takes.
        /// </summary>
        public Func<IEffectDTO, float> ConverterToMipl { get; set; }

        /// <summary>
        /// Engine value to the model value.
        /// </summary>
        public Func<float, IEffectDTO, double> ConverterToModel { get; set; }

        /// <summary>
        /// Slider value to the model value; null where the two are the same.
        /// </summary>
        public Func<double, IEffectDTO, double> ConverterFromUIToModel { get; set; }

        public Func<double, IEffectDTO, double> ConverterToUI { get; set; }

        public Func<double, string> GetHistoryValue { get; set; }

        /// <summary>
        /// The value for the engine; without a converter the model value is sent as it is.
        /// </summary>
        public float GetValue()
        {
            return ConverterToMipl?.Invoke(this) ?? (float)Value;
        }

        public bool IsEffectChanged()
        {
            return Math.Abs(Value - Default) > 1e-9 || !Equals(OptionalData, OptionalDataDefault);
        }

        public void ChangeState()
        {
            State = Guid.NewGuid();
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }
}
