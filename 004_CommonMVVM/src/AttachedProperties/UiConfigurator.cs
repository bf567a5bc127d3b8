/*
 * Attaches four brush-valued dependency properties to any WPF element, so XAML can store separate
 * background and foreground brushes for the mouse-over and pressed states. Each static Get/Set
 * pair follows the naming pattern WPF expects for attached properties. Each pair reads or writes
 * its matching registered field on the given element.
 */
using System.Windows;
using System.Windows.Media;

namespace Common.MVVM.AttachedProperties
{
    using Brush = System.Windows.Media.Brush;

    public static class UiConfigurator
    {
        public static void SetBackgroundOnMouseOver(DependencyObject element, Brush value)
        {
            element.SetValue(BackgroundOnMouseOverProperty, value);
        }

        public static Brush GetBackgroundOnMouseOver(DependencyObject element)
        {
            return (Brush) element.GetValue(BackgroundOnMouseOverProperty);
        }

        public static void SetBackgroundOnPressed(DependencyObject element, Brush value)
        {
            element.SetValue(BackgroundOnPressedProperty, value);
        }

        public static Brush GetBackgroundOnPressed(DependencyObject element)
        {
            return (Brush) element.GetValue(BackgroundOnPressedProperty);
        }

        /// <summary>
        /// The foreground accessors take UIElement rather than DependencyObject, so these two can
        /// be called only on UIElements, while the background pair accepts any dependency object.
        /// </summary>
        public static Brush GetForegroundOnPressed(UIElement element)
        {
            return (Brush) element.GetValue(ForegroundOnPressedProperty);
        }

        public static void SetForegroundOnPressed(UIElement element, Brush value)
        {
            element.SetValue(ForegroundOnPressedProperty, value);
        }

        public static Brush GetForegroundOnMouseOver(UIElement element)
        {
            return (Brush)element.GetValue(ForegroundOnMouseOverProperty);
        }

        public static void SetForegroundOnMouseOver(UIElement element, Brush value)
        {
            element.SetValue(ForegroundOnMouseOverProperty, value);
        }

        /// <summary>
        /// Registered with a null default, so the getter returns null for an element that never set
        /// a value. Static field initializers run before any accessor is called, so declaring these
        /// fields below the methods is harmless.
        /// </summary>
        public static readonly DependencyProperty BackgroundOnMouseOverProperty =
            DependencyProperty.RegisterAttached("BackgroundOnMouseOver", typeof(Brush), typeof(UiConfigurator), new PropertyMetadata(null));

        public static readonly DependencyProperty BackgroundOnPressedProperty =
            DependencyProperty.RegisterAttached("BackgroundOnPressed", typeof(Brush), typeof(UiConfigurator), new PropertyMetadata(null));

        public static readonly DependencyProperty ForegroundOnPressedProperty =
            DependencyProperty.RegisterAttached("ForegroundOnPressed", typeof(Brush), typeof(UiConfigurator), new PropertyMetadata(null));

        public static readonly DependencyProperty ForegroundOnMouseOverProperty =
            DependencyProperty.RegisterAttached("ForegroundOnMouseOver", typeof(Brush), typeof(UiConfigurator), new PropertyMetadata(null));
    }
}
