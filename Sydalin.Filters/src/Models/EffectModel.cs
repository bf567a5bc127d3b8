using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Localizer.Helpers;
using MiplWrapper;

namespace Sydalin.Filters.Models
{
    /// <summary>
    /// A number-valued effect of a filter (a slider, a check box, a choice): its value as the
    /// document holds it, the value shown, and the changes sent to the filter.
    /// </summary>
    public class EffectModel : ISliderEffectModel
    {
        private const string DefaultValueFormat = "{0:0}";

        protected readonly IFilterModel Parent;
        protected IEffectDTO Effect;
        private double _valueUI;
        private double _valueModel;

        public event Action ValueChanged;
        public event Action ValueUIChanged;
        public event Action ValueModelChanged;
        public event Action<bool> IsEnabledChanged;

        public EffectModel(IFilterModel parent, IEffectDTO effect)
        {
            Parent = parent;
            Effect = effect;
            IsEnabled = true;
        }

        public string Name => TranslatorExtension.Translate(Effect.Name);

        public string ParamName => Effect.ParamName;

        public string EffectName => Effect.EffectName;

        public bool IsHidden => (Effect as EffectDTO)?.IsHidden ?? false;

        public bool IsValueChanged => Effect.IsEffectChanged();

        public bool IsEnabled { get; private set; }

        public double Value => Effect.Value;

        public double DefaultValue => (Effect as EffectDTO)?.Default ?? 0;

        public double MinValue => (Effect as EffectDTO)?.MinValue ?? 0;

        public double MaxValue => (Effect as EffectDTO)?.MaxValue ?? 1;

        public double ValueUI => _valueUI;

        public double ValueModel => _valueModel;

        public virtual string ValueFormatString => (Effect as EffectDTO)?.NumberFormat ?? DefaultValueFormat;

        /// <summary>
        /// The slider's track: the gradient of the colours the filter's description gives, or
        /// none.
        /// </summary>
        public Brush SliderBackground
        {
            get
            {
                var colors = (Effect as EffectDTO)?.SliderBackgroundList;
                if (colors == null || colors.Count == 0)
                {
                    return null;
                }

                var stops = colors.Select((color, i) => new GradientStop((Color)ColorConverter.ConvertFromString(color),
                    colors.Count == 1 ? 0 : (double)i / (colors.Count - 1)));
                return new LinearGradientBrush(new GradientStopCollection(stops), new Point(0, 0.5), new Point(1, 0.5));
            }
        }

        /// <summary>
        /// Sets the value on the document (a history step when saveToHistory).
        /// </summary>
        public void UpdateValue(double value, bool saveToHistory = true)
        {
            Parent.SetEffectParameter(Effect, value, saveToHistory);
            RaiseValueChanged();
        }

        /// <summary>
        /// Shows the value on the image while the slider is dragged; the document keeps its value.
        /// </summary>
        public void PreviewUpdateValue(double nextValue, OverlayPixelsTypeEnum pixelsType = OverlayPixelsTypeEnum.None)
        {
            Parent.PreviewSetEffectParameter(Effect, nextValue, pixelsType);
        }

        /// <summary>
        /// The number shown for a value of the document.
        /// </summary>
        public void SetValueUI(double value)
        {
            _valueUI = (Effect as EffectDTO)?.ConverterToUI?.Invoke(value, Effect) ?? value;
            ValueUIChanged?.Invoke();
        }

        /// <summary>
        /// The value of the document for a number typed in.
        /// </summary>
        public void SetValueModel(double value)
        {
            _valueModel = (Effect as EffectDTO)?.ConverterFromUIToModel?.Invoke(value, Effect) ?? value;
            ValueModelChanged?.Invoke();
        }

        public void SetVisualValue(double value)
        {
            SetValueUI(value);
        }

        public virtual void Reset()
        {
            RaiseValueChanged();
        }

        /// <summary>
        /// Follows the filter's effect (a new description of it, or its changed value).
        /// </summary>
        public virtual void UpdateModel(IEffectDTO effect, IImageDocument document)
        {
            if (effect != null)
            {
                Effect = effect;
            }

            RaiseValueChanged();
        }

        public void RaiseIsEnabledChanged(bool isEnabled)
        {
            IsEnabled = isEnabled;
            IsEnabledChanged?.Invoke(isEnabled);
        }

        protected void RaiseValueChanged()
        {
            ValueChanged?.Invoke();
        }
    }
}
