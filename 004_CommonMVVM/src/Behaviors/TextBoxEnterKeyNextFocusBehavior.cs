/*
 * Moves keyboard focus to the next element in tab order when Enter is pressed in the associated
 * TextBox, so a form can be filled in by pressing Enter instead of Tab. It holds no state, and
 * each key press is handled on its own.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Common.MVVM.Behaviors
{
    public class TextBoxEnterKeyNextFocusBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            // With no associated TextBox nothing is subscribed and base.OnAttached is skipped;
            // OnDetaching has the matching guard.
            if (AssociatedObject == null)                                                                             
                return;                                                                                                            
                                                                                                                   
            base.OnAttached();                                                                                     
                                                                                                                   
            AssociatedObject.KeyDown += AssociatedObject_KeyDown;                                                  
        }                                                                                                          
                                                                                                                   
        protected override void OnDetaching()                                                                      
        {                                                                                                          
            if (AssociatedObject == null)                                                                        
                return;                                                                                        
                                                                                                                   
            // Removed before base.OnDetaching runs, while AssociatedObject still refers to the
            // TextBox that was subscribed in OnAttached.
            AssociatedObject.KeyDown -= AssociatedObject_KeyDown;                                                  
                                                                                                                   
            base.OnDetaching();                                                                                    
        }                                                                                                          
                                                                                                                   
        void AssociatedObject_KeyDown(object sender, KeyEventArgs e)                                                            
        {                                                                                                          
            if (sender is TextBox textBox)                                                                         
            {                                                                                                      
                // Key.Return and Key.Enter are the same enumeration value in WPF, so this matches
                // the Enter key.
                if (e.Key == Key.Return || e.Key == Key.Return)                                                    
                {                                                                                                  
                    // FocusNavigationDirection.Next follows the tab order from the TextBox; the
                    // key event is not marked handled, so other KeyDown handlers still see the
                    // Enter press.
                    textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));                        
                }                                                                                                  
            }                                                                                                      
        }                          
    }                                                    
}
