/*
 * Shows the adjustment indicator only for layers of the Adjustment type and collapses it for every
 * other type.
 */
using Common.Infrastructure.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Sydalin.Layers.Converters
{
    public class LayerAdjustmentIndicatorVisibilityMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // With fewer than two values the indexed casts below would fail, so the indicator
            // stays collapsed.
            if (values.Length < 2)
                return Visibility.Collapsed;

            LayerTypeEnum layerType = (LayerTypeEnum)values[0];
            int selectionCount = (int)values[1];

            return layerType == LayerTypeEnum.Adjustment ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
