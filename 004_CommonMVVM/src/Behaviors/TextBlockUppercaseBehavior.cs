/*
 * Attached property that, when set to true on a TextBlock, rebinds its Text through a
 * CapsLockConverter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Common.MVVM.Converters;

namespace Common.MVVM.Behaviors
{
    public class TextBlockUppercaseBehavior
    {
        public static readonly DependencyProperty UppercaseProperty = DependencyProperty.RegisterAttached(
            "Uppercase", typeof(bool), typeof(TextBlockUppercaseBehavior), new PropertyMetadata(false, OnUppercaseChanged));

        public static bool GetUppercase(DependencyObject obj)
        {
            return (bool)obj.GetValue(UppercaseProperty);
        }

        public static void SetUppercase(DependencyObject obj, bool value)
        {
            obj.SetValue(UppercaseProperty, value);
        }

        static void OnUppercaseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = d as TextBlock;

            if (textBlock == null)
                return;
            
            // Only the change to true acts; setting it back to false leaves the converted binding
            // in place.
            if (!(bool)e.NewValue)
                return;

            var expression = textBlock.GetBindingExpression(TextBlock.TextProperty);
        
            var binding = new Binding();

            // An existing Text binding is replaced by one with the same Path only, so it resolves
            // against the DataContext and drops any source, mode or other settings; plain text
            // becomes the new binding's Source, bound without a path.
            if (expression != null)
            {
                binding.Path = expression.ParentBinding.Path;
            }
            else
            {
                binding.Source = textBlock.Text;
            }
            
            binding.Converter = new CapsLockConverter();

            textBlock.SetBinding(TextBlock.TextProperty, binding);
        }
    }
}
