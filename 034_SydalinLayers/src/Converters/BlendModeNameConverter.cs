/*
 * Turns a MiplBlendMode into its enum name for one-way display, and gives an empty string for any
 * other value, null included.
 */
using MiplWrapper;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Sydalin.Layers.Converters
{
    public class BlendModeNameConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is MiplBlendMode)
                return ((MiplBlendMode)value).ToString();

            return String.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Names are never parsed back into blend modes.
            throw new NotSupportedException();
        }
    }
}
