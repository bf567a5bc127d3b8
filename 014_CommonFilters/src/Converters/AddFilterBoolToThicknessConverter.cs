/*
 * Maps a bound bool to a border Thickness. True drops the left edge, while false or null gives a
 * 1-unit border on every side. ConvertBack returns Binding.DoNothing, so the source is never
 * written.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.Filters.Converters
{
    public class AddFilterBoolToThicknessConverter:IValueConverter
    {
        #region Interface Implementations

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Thickness arguments run left, top, right, bottom, so only the left edge is zero for
            // true.
            return value != null && (bool) value? new Thickness(0, 1, 1, 1) : new Thickness(1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        #endregion
    }
}
