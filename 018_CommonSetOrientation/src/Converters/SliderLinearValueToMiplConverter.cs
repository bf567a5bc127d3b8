/*
 * Multiplies a double binding value by 100 and divides by 100 in ConvertBack, so 0.25 becomes 25
 * and 25 returns to 0.25.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.SetOrientation.Converters
{
    public class SliderLinearValueToMiplConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = (double)value * 100;
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = (double)value / 100;
            return result;
        }
    }
}
