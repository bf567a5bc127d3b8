/*
 * Loads a bitmap from a string binding value, which must be an absolute URI. Converting back is
 * not supported and returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Common.TabMenu.Converters
{
    public class StringToBitmapImageConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A relative path makes the Uri constructor throw.
            return new BitmapImage(new Uri((string)value, UriKind.Absolute));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
