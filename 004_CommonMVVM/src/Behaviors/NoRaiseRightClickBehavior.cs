/*
 * Marks each MouseRightButtonUp on the element as handled, so ordinary handlers on ancestors for
 * the right-button release do not run.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Common.MVVM.Behaviors
{
    public class NoRaiseRightClickBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            AssociatedObject.MouseRightButtonUp += OnMouseRightButtonUp;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseRightButtonUp -= OnMouseRightButtonUp;
        }

        void OnMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }
}
