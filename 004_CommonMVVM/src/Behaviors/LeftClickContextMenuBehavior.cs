/*
 * Opens a ToggleButton's ContextMenu on a left mouse press instead of a right click and keeps
 * IsChecked matching whether the menu is open. The private _isContextMenuOpen flag is set when the
 * menu opens and cleared by the menu's Closed handler, which also unchecks the button and unhooks
 * itself. Placement and optional horizontal centering are read from the behavior's properties each
 * time the menu opens.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Common.MVVM.Behaviors
{
    public class LeftClickContextMenuBehavior : System.Windows.Interactivity.Behavior<ToggleButton>
    {
        public static readonly DependencyProperty IsContextMenuInCenterProperty = DependencyProperty.Register(
            nameof(IsContextMenuInCenter), typeof(bool), typeof(LeftClickContextMenuBehavior), new PropertyMetadata(false));

        /// <summary>
        /// True from the press that opens the menu until the menu's Closed event.
        /// </summary>
        private bool _isContextMenuOpen;

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewMouseLeftButtonDown += AssociatedObject_Click;
        }

        public bool IsContextMenuInCenter
        {
            get => (bool)GetValue(IsContextMenuInCenterProperty);
            set => SetValue(IsContextMenuInCenterProperty, value);
        }

        public static readonly DependencyProperty ContextMenuPlacementProperty = DependencyProperty.Register(
            nameof(ContextMenuPlacement), typeof(PlacementMode), typeof(LeftClickContextMenuBehavior), new PropertyMetadata(PlacementMode.Bottom));

        public PlacementMode ContextMenuPlacement
        {
            get => (PlacementMode)GetValue(ContextMenuPlacementProperty);
            set => SetValue(ContextMenuPlacementProperty, value);
        }

        private void AssociatedObject_Click(object sender, RoutedEventArgs e)
        {
            // Checked when this press opens the menu, unchecked when the menu is already open.
            if (AssociatedObject != null)
                AssociatedObject.IsChecked = !_isContextMenuOpen;

            if (!_isContextMenuOpen)
            {
                if (sender is FrameworkElement frameworkElement && frameworkElement.ContextMenu != null)
                {
                    // Hooked on every opening and unhooked in ContextMenu_Closed, so only one
                    // handler is attached at a time.
                    frameworkElement.ContextMenu.Closed += ContextMenu_Closed;
                    frameworkElement.ContextMenu.PlacementTarget = frameworkElement;
                    frameworkElement.ContextMenu.Placement = ContextMenuPlacement;
                    frameworkElement.ContextMenu.IsOpen = true;
                    frameworkElement.ContextMenu.HorizontalOffset = GetContextMenuHorizontalOffset(frameworkElement);

                    _isContextMenuOpen = true;
                }
                e.Handled = false;
            }
            else
            {
                // While the menu is open the press is marked handled, so the button does not act
                // on it.
                e.Handled = true;
            }
        }

        private double GetContextMenuHorizontalOffset(FrameworkElement frameworkElement)
        {
            double result = 0;

            if(IsContextMenuInCenter && frameworkElement.ContextMenu != null)
                result = (frameworkElement.ActualWidth - frameworkElement.ContextMenu.ActualWidth) / 2;

            return result;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.PreviewMouseLeftButtonDown -= AssociatedObject_Click;
        }

        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            _isContextMenuOpen = false;

            if (AssociatedObject != null)
                AssociatedObject.IsChecked = false;

            if (sender is ContextMenu contextMenu)
                contextMenu.Closed -= ContextMenu_Closed;
        }
    }
}
