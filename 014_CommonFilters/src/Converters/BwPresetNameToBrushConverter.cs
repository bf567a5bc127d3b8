/*
 * Converts a preset name given as one of the strings "0" to "5" into a SolidColorBrush of a fixed
 * colour for that name. Any other value, including null or a non-string, yields a red brush.
 * ConvertBack does nothing.
 */
using System;
using System.Windows.Media;

namespace Common.Filters.Converters
{
    public class BwPresetNameToBrushConverter : System.Windows.Data.IValueConverter
    {
        #region Interface Implementations

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ColorConverter.ConvertFromString returns a boxed Color as object. The trailing null
            // marks the no-match case for the chain of comparisons.
            var color = value as string == "0" ?
                ColorConverter.ConvertFromString("#FFFFFF") : value as string == "1" ?
                ColorConverter.ConvertFromString("#C87B7A") : value as string == "2" ?
                ColorConverter.ConvertFromString("#BC8D56") : value as string == "3" ?
                ColorConverter.ConvertFromString("#BDB15B") : value as string == "4" ?
                ColorConverter.ConvertFromString("#82A76E") : value as string == "5" ?
                ColorConverter.ConvertFromString("#87AAC4") : null;

            // Casting to Color? lets the null from an unmatched name fall through to Colors.Red
            // instead of failing on an unboxing cast.
            return new SolidColorBrush((Color?)color ?? Colors.Red);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Windows.Data.Binding.DoNothing;
        }
        #endregion
    }
}
