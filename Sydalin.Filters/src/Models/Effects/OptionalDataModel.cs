using System;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Localizer.Helpers;

namespace Sydalin.Filters.Models.Effects
{
    /// <summary>
    /// An effect whose value is data rather than a number: a texture or LUT file, a profile, the
    /// points of a curve; with a name for it (OptionalDataInfo).
    /// </summary>
    public class OptionalDataModel<T> : IValueEffectModel<T>
    {
        protected readonly IFilterModel Parent;
        protected IEffectDTO Effect;

        public event Action ValueChanged;

        public OptionalDataModel(IFilterModel parent, IEffectDTO effect)
        {
            Parent = parent;
            Effect = effect;
        }

        public string Name => TranslatorExtension.Translate(Effect.Name);

        public string ParamName => Effect.ParamName;

        public string EffectName => Effect.EffectName;

        public bool IsHidden => (Effect as EffectDTO)?.IsHidden ?? false;

        public bool IsValueChanged => Effect.IsEffectChanged();

        public T Value => Effect.OptionalData is T value ? value : default(T);

        public T DefaultValue => (Effect as EffectDTO)?.OptionalDataDefault is T value ? value : default(T);

        public string OptionalDataInfo => Effect.OptionalDataInfo;

        public void UpdateValue(T value, bool saveToHistory = true)
        {
            Effect.OptionalData = value;
            Parent.SetOptionalData(Effect, saveToHistory);
            RaiseValueChanged();
        }

        /// <summary>
        /// Shows the data on the image while it is being edited; the document keeps its data.
        /// </summary>
        public void PreviewUpdateValue(T value)
        {
            Parent.PreviewSetOptionalData(Effect, value);
        }

        /// <summary>
        /// The name shown for the data (a file name, "Original Sky"); stored with the next value.
        /// </summary>
        public void SetOptionalDataInfo(string info)
        {
            Effect.OptionalDataInfo = info;
        }

        public void Reset()
        {
            RaiseValueChanged();
        }

        public void UpdateModel(IEffectDTO effect, IImageDocument document)
        {
            if (effect != null)
            {
                Effect = effect;
            }

            RaiseValueChanged();
        }

        public void SetVisualValue(double value)
        {
        }

        protected void RaiseValueChanged()
        {
            ValueChanged?.Invoke();
        }
    }
}
