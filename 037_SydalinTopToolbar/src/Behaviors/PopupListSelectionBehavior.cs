/*
 * Closes a popup whenever the associated selector's selection changes, and stops a zoom toggle
 * button from being re-checked right after an uncheck unless a mouse press came in between.
 * Unchecked sets a flag, a mouse press clears it, and Checked puts the button back to unchecked
 * while the flag is still set. ZoomButton is read inside OnAttached, so it must already be set
 * when the behavior attaches.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace Sydalin.TopToolbar.Behaviors
{
    public class PopupListSelectionBehavior : Behavior<Selector>
    {
        public static readonly DependencyProperty ParentPopupProperty =
            DependencyProperty.Register("ParentPopup", typeof(Popup), typeof(PopupListSelectionBehavior));

        public static readonly DependencyProperty ZoomButtonProperty =
            DependencyProperty.Register("ZoomButton", typeof(ToggleButton), typeof(PopupListSelectionBehavior));

        /// <summary>
        /// True after Unchecked until the next mouse press on ZoomButton or the end of the next
        /// Checked handler.
        /// </summary>
        private bool _isResetCheck = false;

        public Popup ParentPopup
        {
            get => (Popup) GetValue(ParentPopupProperty);
            set => SetValue(ParentPopupProperty, value);
        }

        public ToggleButton ZoomButton
        {
            get => (ToggleButton) GetValue(ZoomButtonProperty);
            set => SetValue(ZoomButtonProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // ParentPopup is read only when the event fires, so it must be non-null by the first
            // selection change.
            AssociatedObject.SelectionChanged += (s, e) => { ParentPopup.IsOpen = false; };

            ZoomButton.PreviewMouseDown += (s, e) => { _isResetCheck = false; };

            ZoomButton.Unchecked += OnUnchecked;
            ZoomButton.Checked += OnChecked;
        }

        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // A press followed by Checked leaves the flag false, so the button stays checked.
            // Unchecked followed by Checked with no press between sets IsChecked to false, which
            // raises Unchecked again, and the next line then clears the flag.
            ZoomButton.IsChecked = !_isResetCheck;
            _isResetCheck = false;
        }

        private void OnUnchecked(object sender, RoutedEventArgs e)
        {
            _isResetCheck = true;
        }
    }
}
