/*
 * Formats bound values for WPF display: strings become capitals under the binding's culture, while
 * non-strings, including null, pass through unchanged both ways.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Common.MVVM.Converters
{
    /// <summary>
    /// Shows a text in capitals; other values pass through.
    /// </summary>
    public class CapsLockConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string text ? text.ToUpper(culture) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // No original casing is restored; the target's value reaches the source exactly as it
            // stands.
            return value;
        }
    }
}
