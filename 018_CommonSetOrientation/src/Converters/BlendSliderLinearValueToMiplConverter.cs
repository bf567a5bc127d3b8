/*
 * Multiplies a double binding value by 200 and divides by 200 in ConvertBack, so a slider value of
 * 0.5 becomes 100, and 100 returns to 0.5.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.SetOrientation.Converters
{
    internal class BlendSliderLinearValueToMiplConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = (double)value * 200;
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = (double)value / 200;
            return result;
        }
    }
}
