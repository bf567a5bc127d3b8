/*
 * Turns several bound values into one Visibility: normally Visible only when all of them are true,
 * and with Inverse set, Visible when any is false or not a bool.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Common.MVVM.Converters
{
    // Used for visibility switching when some bool values is false(true)
    public class BoolToVisibilityMulticonverter : IMultiValueConverter
    {
        public bool Inverse { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or empty input gives Collapsed whichever way Inverse is set.
            if (values == null || !values.Any())
            {
                return Visibility.Collapsed;
            }

            if (Inverse)
            {
                // Anything that is not a bool counts as false; for [true, false] this path gives
                // Visible, while the non-inverse path gives Collapsed.
                return values.Any(v => !(v is bool) || !(bool)v) ? Visibility.Visible : Visibility.Collapsed;
            }

            return values.Any(v => !(v is bool) || !(bool)v) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
