/*
 * A ComboBox that adds a Caption string and a ComboboxWidth number as dependency properties, which
 * its style's template can bind to. Caption defaults to null and ComboboxWidth to 0, because
 * PropertyMetadata gives no default of its own. The static constructor keys the default style to
 * this type, and OnApplyTemplate only calls the base.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.Filters.UserControls
{
    public class EffectCombobox : ComboBox
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(
                nameof(Caption),
                typeof(string),
                typeof(EffectCombobox),
                new PropertyMetadata());

        public static readonly DependencyProperty ComboboxWidthProperty =
            DependencyProperty.Register(
                nameof(ComboboxWidth),
                typeof(double),
                typeof(EffectCombobox),
                new PropertyMetadata());

        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public double ComboboxWidth
        {
            get => (double)GetValue(ComboboxWidthProperty);
            set => SetValue(ComboboxWidthProperty, value);
        }

        static EffectCombobox()
        {
            // WPF looks up the theme style keyed by EffectCombobox instead of the ComboBox one. If
            // no style has that key, the control gets no template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EffectCombobox), new FrameworkPropertyMetadata(typeof(EffectCombobox)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
