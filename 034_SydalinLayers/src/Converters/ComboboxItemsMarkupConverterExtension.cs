/*
 * Lets XAML create a fresh corner-rounding Converter inline, as a markup extension, without
 * declaring it as a resource.
 */
using System;
using System.Windows.Markup;

namespace Sydalin.Layers.Converters
{
    public class ComboboxItemsMarkupConverterExtension : MarkupExtension
    {
        #region Public and private methods

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new Converter();
        }

        #endregion
    }
}
