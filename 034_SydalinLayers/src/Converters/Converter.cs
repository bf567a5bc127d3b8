/*
 * Rounds the top corners of a combo box's first item and the bottom corners of its last, and
 * leaves middle items square.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Sydalin.Layers.Converters
{
    public class Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ComboBoxItem item = value as ComboBoxItem;
            ComboBox i = ItemsControl.ItemsControlFromItemContainer(item) as ComboBox;
            var count = i.ItemContainerGenerator.IndexFromContainer(item);

            // A sole item is both first and last. This check runs first, so such an item gets only
            // its bottom corners rounded.
            if (count == (i.Items.Count - 1)) return new CornerRadius(0, 0, 5, 5);

            if (count == 0) return new CornerRadius(5, 5, 0, 0);

            return new CornerRadius(0, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
