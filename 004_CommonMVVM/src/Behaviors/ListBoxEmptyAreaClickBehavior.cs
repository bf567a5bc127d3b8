/*
 * Moves keyboard focus out of a ListBox when the user presses the left button on its empty area.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Common.MVVM.Behaviors
{
    public class ListBoxEmptyAreaClickBehavior : Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
        }

        void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press whose OriginalSource is the ScrollViewer itself, not an item or another
            // element inside it, counts as an empty-area click; any other source gives null and
            // nothing happens.
            var scrollViewer = e.OriginalSource as ScrollViewer;
            scrollViewer?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
        }
    }
}
