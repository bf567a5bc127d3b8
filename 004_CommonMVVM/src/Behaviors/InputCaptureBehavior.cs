/*
 * Rewrites key presses in a TextBox into explicit text input. Held-down repeats are dropped, Tab
 * moves focus to the next control, and with Ctrl held only C and X act (copy and cut) while other
 * Ctrl combinations pass through unhandled. Each key in the fixed list is turned into a character
 * by NativeHelper.Instance.GetCharFromKey, raised on the control as a TextInput event and marked
 * handled. Keys outside the list fall through to the TextBox's normal handling.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Native.Helpers;
using System.Windows.Interactivity;

namespace Common.MVVM.Behaviors
{
    public class InputCaptureBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            AssociatedObject.PreviewKeyDown += CaptureInput;
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewKeyDown -= CaptureInput;
            base.OnDetaching();
        }

        private void CaptureInput(object sender, KeyEventArgs e)
        {
            var control = AssociatedObject as Control;
            if (control == null) return;

            // Auto-repeat from a held key is swallowed, so holding a key enters its character only
            // once.
            if (e.IsRepeat)
            {
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Tab)
            {
                // Tab is not marked handled; focus moves to the next element in tab order.
                var request = new TraversalRequest(FocusNavigationDirection.Next);
                control.MoveFocus(request);
                return;
            }

            // Checked before the key list, so Ctrl+C and Ctrl+X copy and cut rather than typing
            // the C or X that the list also contains.
            if ((System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                switch (e.Key)
                {
                    case Key.C:
                        AssociatedObject.Copy();
                        break;
                    case Key.X:
                        AssociatedObject.Cut();
                        break;
                    default:
                        break;
                }
                return;
            }

            if (
                e.Key == Key.NumPad0 || e.Key == Key.NumPad1 || e.Key == Key.NumPad2 ||
                e.Key == Key.NumPad3 || e.Key == Key.NumPad4 || e.Key == Key.NumPad5 ||
                e.Key == Key.NumPad6 || e.Key == Key.NumPad7 || e.Key == Key.NumPad8 ||
                e.Key == Key.NumPad9 || e.Key == Key.Add || 
                e.Key == Key.Subtract || e.Key == Key.OemMinus ||
                e.Key == Key.OemPlus || e.Key == Key.D0 || e.Key == Key.D1 || 
                e.Key == Key.D2 || e.Key == Key.D3 || e.Key == Key.D4 || 
                e.Key == Key.D5 ||e.Key == Key.D6 || e.Key == Key.D7 || 
                e.Key == Key.D8 || e.Key == Key.D9 || e.Key == Key.P || 
                e.Key == Key.X || e.Key == Key.U || e.Key == Key.B || 
                e.Key == Key.C || e.Key == Key.G || e.Key == Key.H ||
                e.Key == Key.R || e.Key == Key.F || e.Key == Key.O ||
                e.Key == Key.Oem7 || e.Key == Key.Oem1 || 
                e.Key == Key.Oem5 || e.Key == Key.Oem6 || 
                e.Key == Key.Oem4 || e.Key == Key.Space || 
                e.Key == Key.D || e.Key == Key.I || e.Key == Key.J || 
                e.Key == Key.L || e.Key == Key.W ||             
                
                (e.Key == Key.Oem6 && 
                 System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Shift) ||
                (e.Key == Key.Oem4 && 
                 System.Windows.Input.Keyboard.Modifiers == ModifierKeys.Shift)
                )
                
            {
                // The character is built from the key alone and raised as TextInput on the
                // control, and the key is marked handled so the TextBox's own key processing does
                // not also act on it.
                var input =  NativeHelper.Instance.GetCharFromKey(e.Key);
                var chars = new TextCompositionEventArgs(InputManager.Current.PrimaryKeyboardDevice,
                    new TextComposition(InputManager.Current, control, input))
                {
                    RoutedEvent = TextCompositionManager.TextInputEvent
                };
            
                control.RaiseEvent(chars);
                e.Handled = true;
            }
        }
    }
}
