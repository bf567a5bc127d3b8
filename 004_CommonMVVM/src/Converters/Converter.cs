/*
 * Picks a CornerRadius for a ComboBoxItem from its position in its ComboBox, rounding the top of
 * the first item and the bottom of the last. A markup extension exposes the converter to XAML and
 * returns a new instance each time it is used.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace Common.MVVM.Converters
{
    public class Converter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            var comboBoxItem = value as ComboBoxItem;
            var comboBox = ItemsControl.ItemsControlFromItemContainer(comboBoxItem) as ComboBox;

            var index = comboBox.ItemContainerGenerator.IndexFromContainer(comboBoxItem);

            // The last-item check runs first, so in a one-item list index 0 gets bottom corners.
            // For three items, index 0 gives (5,5,0,0), index 1 gives no rounding, and index 2
            // gives (0,0,5,5), the arguments being top-left, top-right, bottom-right, bottom-left.
            if (index == comboBox.Items.Count - 1)
            {
                return new CornerRadius(0, 0, 5, 5);
            }

            if (index == 0)
            {
                return new CornerRadius(5, 5, 0, 0);
            }

            return new CornerRadius(0, 0, 0, 0);
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class ComboboxItemsMarkupConverterExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new Converter();
        }
    }
}
