/*
 * Turns a ToggleButton into a drop-down: checking the button opens the button's own ContextMenu
 * beneath it, and closing the menu unchecks the button again. Before the menu opens, an optional
 * command lets the view model refresh the items, and the placement mode and an optional centring
 * offset are applied. The _isContextMenuOpen flag and a Closed subscription made on each open tie
 * the two halves together: the flag is set when the menu opens and cleared in ContextMenu_Closed,
 * which also unsubscribes itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Common.MVVM.Behaviors
{
    public class DropDownButtonBehavior : Behavior<ToggleButton>
    {
        public static readonly DependencyProperty IsContextMenuInCenterProperty = DependencyProperty.Register(
            nameof(IsContextMenuInCenter), typeof(bool), typeof(DropDownButtonBehavior), new PropertyMetadata(false));

        public static readonly DependencyProperty UpdateContextMenuItemsProperty = DependencyProperty.Register(
            nameof(UpdateContextMenuItems), typeof(ICommand), typeof(DropDownButtonBehavior));

        public static readonly DependencyProperty ContextMenuPlacementProperty = DependencyProperty.Register(
            nameof(ContextMenuPlacement), typeof(PlacementMode), typeof(DropDownButtonBehavior), new PropertyMetadata(PlacementMode.Bottom));
                                                                                          
        /// <summary>
        /// True from the moment the menu is opened until its Closed event, so a second Checked
        /// while the menu is up neither reopens it nor adds a second Closed handler.
        /// </summary>
        bool _isContextMenuOpen;                                                                              

        protected override void OnAttached()                                                                  
        {                                                                                                     
            base.OnAttached();                                                                                
            // The menu is opened from Checked, not Click, so it runs only on the
            // unchecked-to-checked transition.
            AssociatedObject.Checked += AssociatedObject_Click;                                            
        }                                                                                                     

        public bool IsContextMenuInCenter                                                                     
        {                                                                                                     
            get => (bool)GetValue(IsContextMenuInCenterProperty);                                             
            set => SetValue(IsContextMenuInCenterProperty, value);                                            
        }                                                                                                     

        public ICommand UpdateContextMenuItems                                                                
        {                                                                                                     
            get => (ICommand)GetValue(UpdateContextMenuItemsProperty);                                        
            set => SetValue(UpdateContextMenuItemsProperty, value);                                           
        }                                                                                                     

        public PlacementMode ContextMenuPlacement                                                             
        {                                                                                                     
            get => (PlacementMode)GetValue(ContextMenuPlacementProperty);                                     
            set => SetValue(ContextMenuPlacementProperty, value);                                             
        }                                          

        void AssociatedObject_Click(object sender, RoutedEventArgs e)
        {
            if (!_isContextMenuOpen && sender is FrameworkElement frameworkElement &&
                frameworkElement.ContextMenu != null)
            {
                // Runs with a null parameter before the menu is shown, so the bound command can
                // rebuild the items first; a null command is skipped.
                UpdateContextMenuItems?.Execute(null);
                // Subscribed on each open and removed again in ContextMenu_Closed, so one handler
                // is attached per open.
                frameworkElement.ContextMenu.Closed += ContextMenu_Closed;
                frameworkElement.ContextMenu.PlacementTarget = frameworkElement;
                frameworkElement.ContextMenu.Placement = ContextMenuPlacement;
                frameworkElement.ContextMenu.IsOpen = true;
                frameworkElement.ContextMenu.HorizontalOffset = GetContextMenuHorizontalOffset(frameworkElement);
                _isContextMenuOpen = true;
            }
        }

        /// <summary>
        /// Returns 0 unless IsContextMenuInCenter is set, otherwise half the difference between
        /// button and menu widths. Example: a 120-wide button and an 80-wide menu give (120 - 80) /
        /// 2 = 20, shifting the menu right so it sits centred under the button; a menu wider than
        /// the button gives a negative offset.
        /// </summary>
        double GetContextMenuHorizontalOffset(FrameworkElement frameworkElement)
        {
            double horizontalOffset = 0;

            if (IsContextMenuInCenter && frameworkElement.ContextMenu != null)
            {
                horizontalOffset = (frameworkElement.ActualWidth - frameworkElement.ContextMenu.ActualWidth) / 2;
            }

            return horizontalOffset;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Checked -= AssociatedObject_Click;
        }

        void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            _isContextMenuOpen = false;

            if (sender is ContextMenu contextMenu)
                contextMenu.Closed -= ContextMenu_Closed;

            // Unchecking here is what lets the next press raise Checked again and reopen the menu.
            AssociatedObject.IsChecked = false;
        }
    }
}
