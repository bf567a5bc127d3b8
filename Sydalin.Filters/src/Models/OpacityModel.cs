/*
 * Presents a filter's overall opacity through the slider interface used by effect sliders. The
 * value is read live from the filter's DTO and written through SetOpacity or PreviewSetOpacity.
 * Beside it, ValueUI holds the 0–1 value scaled to 0–100 for display, and ValueModel turns a typed
 * display number back into 0–1.
 */
using System;
using System.Windows.Media;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Localizer.Helpers;
using MiplWrapper;

namespace Sydalin.Filters.Models
{
    /// <summary>
    /// The strength of a whole filter (its opacity, 0 to 1, shown as 0 to 100) as a slider.
    /// </summary>
    public class OpacityModel : ISliderEffectModel
    {
        /// <summary>
        /// Factor between the stored 0–1 opacity and the 0–100 display, e.g. 0.35 ↔ 35.
        /// </summary>
        private const double UIScale = 100;

        private readonly FilterModel _filter;
        private double _valueUI;
        private double _valueModel;

        public event Action ValueChanged;
        public event Action ValueUIChanged;
        public event Action ValueModelChanged;
        public event Action<bool> IsEnabledChanged;

        public OpacityModel(FilterModel filter, string name)
        {
            _filter = filter;
            Name = TranslatorExtension.Translate(name);
        }

        public string Name { get; }

        public string ParamName => nameof(ILayout.Opacity);

        public string EffectName => nameof(ILayout.Opacity);

        public bool IsHidden => false;

        public bool IsEnabled => true;

        /// <summary>
        /// Any opacity below full, e.g. 0.8, counts as changed.
        /// </summary>
        public bool IsValueChanged => Value != DefaultValue;

        public double Value => _filter.GetDTO().Opacity;

        public double DefaultValue => 1;

        public double MinValue => 0;

        public double MaxValue => 1;

        public double ValueUI => _valueUI;

        public double ValueModel => _valueModel;

        public Brush SliderBackground => null;

        /// <summary>
        /// Shows the scaled value without decimals, so 35.4 appears as 35.
        /// </summary>
        public string ValueFormatString => "{0:0}";

        public void UpdateValue(double value, bool saveToHistory = true)
        {
            // The translated name serves as the history label; with saveToHistory false, null is
            // passed instead.
            _filter.SetOpacity(value, saveToHistory ? Name : null);
            ValueChanged?.Invoke();
        }

        public void PreviewUpdateValue(double nextValue, OverlayPixelsTypeEnum pixelsType = OverlayPixelsTypeEnum.None)
        {
            // No event is raised here, so a bound Value stays at the document value until
            // UpdateValue.
            _filter.PreviewSetOpacity(nextValue);
        }

        public void SetValueUI(double value)
        {
            _valueUI = value * UIScale;
            ValueUIChanged?.Invoke();
        }

        public void SetValueModel(double value)
        {
            // Reverses SetValueUI: a typed 35 becomes 0.35.
            _valueModel = value / UIScale;
            ValueModelChanged?.Invoke();
        }

        public void SetVisualValue(double value)
        {
            SetValueUI(value);
        }

        public void Reset()
        {
            ValueChanged?.Invoke();
        }

        /// <summary>
        /// The filter's opacity changed on the document: the slider follows.
        /// </summary>
        public void UpdateModel(IEffectDTO effect, IImageDocument document)
        {
            // Nothing is cached here, so raising ValueChanged is enough for listeners to re-read
            // Value from the DTO.
            ValueChanged?.Invoke();
        }
    }
}
