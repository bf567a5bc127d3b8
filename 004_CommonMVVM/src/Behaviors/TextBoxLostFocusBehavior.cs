/*
 * Lets Enter or Escape end editing in a TextBox by moving focus away, and clears keyboard focus
 * whenever the TextBox loses focus. Focus goes either to the nearest focusable ancestor, when
 * FocusToParent is set, or to the element in FocusDirection, Next by default.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Controls;
using System.Windows.Media;

namespace Common.MVVM.Behaviors
{
    public class TextBoxLostFocusBehavior : Behavior<TextBox>
    {
        public static readonly DependencyProperty FocusDirectionProperty = DependencyProperty.Register(nameof(FocusDirection), typeof(FocusNavigationDirection),
            typeof(TextBoxLostFocusBehavior), new PropertyMetadata(FocusNavigationDirection.Next));

        public static readonly DependencyProperty FocusToParentProperty = DependencyProperty.Register(nameof(FocusToParent), typeof(bool),
            typeof(TextBoxLostFocusBehavior), new PropertyMetadata(false));

        public FocusNavigationDirection FocusDirection                                                        
        {                                                                                                     
            get => (FocusNavigationDirection)GetValue(FocusDirectionProperty);                                
            set => SetValue(FocusDirectionProperty, value);                                                   
        }                                                                                                     

        public bool FocusToParent                                                                             
        {                                                                                                     
            get => (bool)GetValue(FocusToParentProperty);                                                     
            set => SetValue(FocusToParentProperty, value);                                                    
        }                                                                         

        protected override void OnAttached()
        {
            base.OnAttached();
            
            AssociatedObject.KeyDown += OnKeyDown;
            AssociatedObject.LostFocus += OnLostFocus;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.KeyDown -= OnKeyDown;
            AssociatedObject.LostFocus -= OnLostFocus;
            
            base.OnDetaching();
        }

        void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Keyboard.ClearFocus leaves no element with keyboard focus, not only this TextBox.
            ClearFocus();
        }

        void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return || e.Key == Key.Escape)
            {
                if (FocusToParent)
                {
                    // The search starts at the logical parent and then climbs the visual tree,
                    // stopping at the first element with Focusable set; if none is found before
                    // the root, the code falls through to MoveFocus below.
                    var parent = (FrameworkElement)AssociatedObject.Parent;
                    
                    while(parent != null && !parent.Focusable)
                        parent = VisualTreeHelper.GetParent(parent) as FrameworkElement;
                    
                    if (parent != null)
                    {
                        // Makes the ancestor the focused element of the TextBox's focus scope and
                        // returns, so FocusDirection is not used in this case.
                        FocusManager.SetFocusedElement(FocusManager.GetFocusScope(AssociatedObject), parent);
                        return;
                    }
                }

                // Example: with FocusToParent false and the default Next, pressing Escape moves
                // focus to the next element in tab order; the key event is not marked handled.
                AssociatedObject.MoveFocus(new TraversalRequest(FocusDirection));
            }
        }

        void ClearFocus()
        {
            Keyboard.ClearFocus();
        }
    }
}
