/*
 * Keeps the mouse wheel away from the attached element's descendants and passes it to the element
 * and its ancestors instead.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Common.MVVM.Behaviors
{
    public sealed class IgnoreMouseWheelBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
            base.OnDetaching();
        }

        private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Handling the preview stops the bubbling MouseWheel from the original source; the
            // copy starts at AssociatedObject and bubbles up, so an outer ScrollViewer still gets
            // it.
            e.Handled = true;
            var eNew = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent
            };
            AssociatedObject.RaiseEvent(eNew);
        }
    }
}
