/*
 * Maps a bound bool to a CornerRadius. True rounds only the right-hand corners, while false or
 * null rounds all four by 10. Converting back leaves the source untouched.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.Filters.Converters
{
    public class AddFilterBoolToCornerRadiusConverter:IValueConverter
    {
        #region Interface Implementations

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // CornerRadius arguments run top-left, top-right, bottom-right, bottom-left.
            return value != null && (bool) value ? new CornerRadius(0, 10, 10, 0) : new CornerRadius(10);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        #endregion
    }
}
