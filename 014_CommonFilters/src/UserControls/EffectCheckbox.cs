/*
 * A CheckBox that adds a Caption string and a CheckboxWidth number as dependency properties, which
 * its style's template can bind to. Caption defaults to null and CheckboxWidth to 0, because
 * PropertyMetadata gives no default of its own. The static constructor keys the default style to
 * this type, and OnApplyTemplate only calls the base.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.Filters.UserControls
{
    public class EffectCheckbox : CheckBox
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(
                nameof(Caption),
                typeof(string),
                typeof(EffectCheckbox),
                new PropertyMetadata());

        public static readonly DependencyProperty CheckboxWidthProperty =
            DependencyProperty.Register(
                nameof(CheckboxWidth),
                typeof(double),
                typeof(EffectCheckbox),
                new PropertyMetadata());

        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public double CheckboxWidth
        {
            get => (double)GetValue(CheckboxWidthProperty);
            set => SetValue(CheckboxWidthProperty, value);
        }

        static EffectCheckbox()
        {
            // WPF looks up the theme style keyed by EffectCheckbox instead of the CheckBox one. If
            // no style has that key, the control gets no template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EffectCheckbox), new FrameworkPropertyMetadata(typeof(EffectCheckbox)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
