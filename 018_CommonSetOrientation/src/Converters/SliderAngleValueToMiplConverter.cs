/*
 * Turns a radian binding value into degrees with the sign flipped, and does the reverse in
 * ConvertBack, so Math.PI / 2 becomes -90 and -90 returns to Math.PI / 2.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.SetOrientation.Converters
{
    public class SliderAngleValueToMiplConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = -(double)value * 180 / Math.PI;
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = -(double)value * Math.PI / 180 ;
            return result;
        }
    }
}
