/*
 * Maps a layer's enabled state to hit-test visibility: Locked gives false and every other state
 * gives true. The value must be a LayerEnabledEnum, and ConvertBack returns null.
 */
using Common.Infrastructure.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Sydalin.Layers.Converters
{
    public class LayerEnabledToHitTestVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (LayerEnabledEnum)value != LayerEnabledEnum.Locked;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
