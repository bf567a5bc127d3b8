/*
 * Wires a Selector, a Popup and a zoom ToggleButton together: picking an item closes the popup,
 * and the button's Checked, Unchecked and PreviewMouseDown handlers share one flag. A check that
 * arrives after an uncheck with no mouse press in between is turned back off, while a check after
 * a mouse press stays on.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace Sydalin4.TopToolBar.Behaviors
{
    public class PopupListSelectionBehavior : Behavior<System.Windows.Controls.Primitives.Selector>
    {
        #region dependency property

        public static readonly DependencyProperty ParentPopupProperty =
            DependencyProperty.Register("ParentPopup", typeof(Popup), typeof(PopupListSelectionBehavior));

        public static readonly DependencyProperty ZoomButtonProperty =
            DependencyProperty.Register("ZoomButton", typeof(ToggleButton), typeof(PopupListSelectionBehavior));

        public Popup ParentPopup
        {
            get => (Popup)GetValue(ParentPopupProperty);
            set => SetValue(ParentPopupProperty, value);
        }

        public ToggleButton ZoomButton
        {
            get => (ToggleButton)GetValue(ZoomButtonProperty);
            set => SetValue(ZoomButtonProperty, value);
        }

        #endregion

        #region Private Fields

        private bool _isResetCheck;

        #endregion

        /// <summary>
        /// ZoomButton is used directly with no null check, so it must already be set when the
        /// behavior attaches. ParentPopup is read only when a selection changes.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            // Any selection change closes the popup, including one made in code.
            AssociatedObject.SelectionChanged += (s, e) => { ParentPopup.IsOpen = false; };
            ZoomButton.PreviewMouseDown += (s, e) =>
            {
                _isResetCheck = false;
            };
            ZoomButton.Unchecked += OnUnchecked;
            ZoomButton.Checked += OnChecked;
        }

        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // Example: a mouse press clears the flag, so the button stays checked. An uncheck with
            // no press sets the flag, so the next check writes false. WPF then raises Unchecked,
            // which sets the flag again, and the next line clears it.
            ZoomButton.IsChecked = !_isResetCheck;
            _isResetCheck = false;
        }

        private void OnUnchecked(object sender, RoutedEventArgs e)
        {
            _isResetCheck = true;
        }
    }
}
