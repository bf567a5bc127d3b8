/*
 * Closes the parent popup whenever the attached selector's selection changes. It also controls
 * when the zoom toggle may become checked again: any uncheck sets a flag, and the next Checked
 * event that has no mouse press on the button before it is turned back to unchecked. A mouse press
 * on the button clears the flag, so a user click can check it normally.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace Sydalin.DAM.TopToolBar.Behaviors
{
    public class PopupListSelectionBehavior : Behavior<Selector>
    {
        public static readonly DependencyProperty ParentPopupProperty =
            DependencyProperty.Register("ParentPopup", typeof(Popup), typeof(PopupListSelectionBehavior));

        public Popup ParentPopup
        {
            get => (Popup)GetValue(ParentPopupProperty);
            set => SetValue(ParentPopupProperty, value);
        }

        public static readonly DependencyProperty ZoomButtonProperty =
           DependencyProperty.Register("ZoomButton", typeof(ToggleButton), typeof(PopupListSelectionBehavior));

        public ToggleButton ZoomButton
        {
            get => (ToggleButton)GetValue(ZoomButtonProperty);
            set => SetValue(ZoomButtonProperty, value);
        }

        /// <summary>
        /// ZoomButton is used right away here and must already be bound when the behavior attaches.
        /// ParentPopup is read only when the selection changes.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += (s, e) =>
            {
                ParentPopup.IsOpen = false;
            };

            ZoomButton.PreviewMouseDown += (s, e) =>
            {
                _isResetCheck = false;
            };

            ZoomButton.Unchecked += OnUnchecked;
            ZoomButton.Checked += OnChecked;
        }

        /// <summary>
        /// When the flag is set, writing false raises Unchecked, which sets the flag again; the
        /// next line then clears it, so only one check is reverted.
        /// </summary>
        private void OnChecked(object sender, RoutedEventArgs e)
        {
            ZoomButton.IsChecked = !_isResetCheck;
            _isResetCheck = false;
        }

        private void OnUnchecked(object sender, RoutedEventArgs e)
        {
            _isResetCheck = true;
        }

        private bool _isResetCheck = false;
    }
}
