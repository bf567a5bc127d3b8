/*
 * Marks every MouseLeftButtonUp on the element as handled, so ordinary handlers on ancestors do
 * not see the release; handlers registered with handledEventsToo still run.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Common.MVVM.Behaviors
{
    public class NoRaiseLeftMouseUpBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            AssociatedObject.MouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseLeftButtonUp -= OnMouseLeftButtonUp;
        }

        void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;                                                      
        }
    }                                               
}
