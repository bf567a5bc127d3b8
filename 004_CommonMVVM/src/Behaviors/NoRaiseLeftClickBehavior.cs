/*
 * Stops left-button presses, and mouse moves made while the left button is held, from reaching
 * ordinary handlers further up by marking them handled.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Common.MVVM.Behaviors
{
    public class NoRaiseLeftClickBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            AssociatedObject.MouseLeftButtonDown += OnMouseLeftButtonDown;
            AssociatedObject.MouseMove += OnMouseMove;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseLeftButtonDown -= OnMouseLeftButtonDown;
            AssociatedObject.MouseMove -= OnMouseMove;
        }

        void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Moves without the left button pressed are left alone, so hover handling further up
            // still sees them.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                e.Handled = true;
            }
        }
    }
}
