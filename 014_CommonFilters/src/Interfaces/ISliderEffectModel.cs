/*
 * Extends the double-valued effect model for sliders, keeping a UI value and a model value apart,
 * each with its own setter and change event. It also exposes a range, an enabled state with its
 * own change event, a background brush and a display format. PreviewUpdateValue sends a tentative
 * value with an overlay pixel type that defaults to None.
 */
using System;
using System.Windows.Media;
using Common.Core.Interfaces.Filters;
using MiplWrapper;

namespace Common.Filters.Interfaces
{
    using Brush = System.Windows.Media.Brush;

    public interface ISliderEffectModel : IValueEffectModel<double>
    {
        event Action ValueUIChanged;
        event Action ValueModelChanged;
        event Action<bool> IsEnabledChanged;
        bool IsEnabled { get; }
        double MinValue { get; }
        double MaxValue { get; }
        double ValueUI { get; }
        double ValueModel { get; }
        Brush SliderBackground { get; }
        string ValueFormatString { get; }
        void SetValueUI(double value);
        void SetValueModel(double value);
        void PreviewUpdateValue(double nextValue, OverlayPixelsTypeEnum pixelsType = OverlayPixelsTypeEnum.None);
    }
}
