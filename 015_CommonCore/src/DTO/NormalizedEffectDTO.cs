/*
 * Copies an EffectDTO into a normalized one, sharing its converters, lists and optional-data
 * objects by reference, and keeps a normalized value only when the source already has one.
 */
namespace Common.Core.DTO
{
    /// <summary>
    /// An effect whose value is carried between images relative to each image's own default,
    /// as white balance is. NormalizedValue is NaN until it is worked out.
    /// </summary>
    public class NormalizedEffectDTO : EffectDTO
    {
        /// <summary>
        /// State is not copied: the base constructor gives the copy a new GUID.
        /// </summary>
        public NormalizedEffectDTO(EffectDTO source) : base(source.NumberFormat)
        {
            LayerID = source.LayerID;
            FilterID = source.FilterID;
            EffectID = source.EffectID;
            EffectName = source.EffectName;
            ParamName = source.ParamName;
            Name = source.Name;
            Value = source.Value;
            Default = source.Default;
            DefaultForNonlinearRaw = source.DefaultForNonlinearRaw;
            MinValue = source.MinValue;
            MaxValue = source.MaxValue;
            IsNonLinearForRaw = source.IsNonLinearForRaw;
            IsHidden = source.IsHidden;
            DoNotReset = source.DoNotReset;
            EffectType = source.EffectType;
            SliderBackgroundList = source.SliderBackgroundList;
            OptionalDataType = source.OptionalDataType;
            OptionalData = source.OptionalData;
            OptionalDataDefault = source.OptionalDataDefault;
            OptionalDataInfo = source.OptionalDataInfo;
            ConverterToMipl = source.ConverterToMipl;
            ConverterToModel = source.ConverterToModel;
            ConverterFromUIToModel = source.ConverterFromUIToModel;
            ConverterToUI = source.ConverterToUI;
            GetHistoryValue = source.GetHistoryValue;
            // A plain EffectDTO source gives NaN; a NormalizedEffectDTO source with
            // NormalizedValue 5 gives 5.
            NormalizedValue = (source as NormalizedEffectDTO)?.NormalizedValue ?? double.NaN;
        }

        /// <summary>
        /// DenormalizeValue adds this to a default: 5 with a default of 10 gives 15, while NaN
        /// stays NaN.
        /// </summary>
        public double NormalizedValue { get; set; }
    }
}
