using System.Windows.Media;
using Common.Filters.Helpers;
using Common.MVVM;
using Sydalin.Filters.Models;

namespace Sydalin.Filters.ViewModels.Filters
{
    /// <summary>
    /// One colour of the two-colour toning filter, kept on the document as hue, saturation and
    /// lightness effects.
    /// </summary>
    public class BiColorToningColorViewModel : ObservableItem
    {
        private readonly EffectModel _hue;
        private readonly EffectModel _saturation;
        private readonly EffectModel _lightness;

        public BiColorToningColorViewModel(EffectModel hue, EffectModel saturation, EffectModel lightness)
        {
            _hue = hue;
            _saturation = saturation;
            _lightness = lightness;
            _hue.ValueChanged += OnValueChanged;
            _saturation.ValueChanged += OnValueChanged;
            _lightness.ValueChanged += OnValueChanged;
        }

        public Brush ColorBrush => new SolidColorBrush(GetColor());

        public Color GetColor()
        {
            return ColorsHelper.ConvertHSLtoRGB(_hue.Value, _saturation.Value, _lightness.Value);
        }

        /// <summary>
        /// Sets the three effects without history steps; the caller writes one step for the colour.
        /// </summary>
        public void SetColor(Color color)
        {
            var hsl = ColorsHelper.ConvertRGBtoHSL(color);
            _hue.UpdateValue(hsl.Hue, false);
            _saturation.UpdateValue(hsl.Saturation, false);
            _lightness.UpdateValue(hsl.Lightness, false);
        }

        private void OnValueChanged()
        {
            RaisePropertyChanged(nameof(ColorBrush));
        }
    }
}
