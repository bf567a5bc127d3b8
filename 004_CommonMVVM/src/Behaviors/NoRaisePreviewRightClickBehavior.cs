/*
 * Marks PreviewMouseRightButtonDown as handled at this element while the event tunnels down from
 * the root.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Common.MVVM.Behaviors
{
    public class NoRaisePreviewRightClickBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            AssociatedObject.PreviewMouseRightButtonDown += OnPreviewMouseRightButtonDown;                         
        }                                                                                                          
                                                                                                                   
        protected override void OnDetaching()                                                                      
        {                                                                                                          
            AssociatedObject.PreviewMouseRightButtonDown -= OnPreviewMouseRightButtonDown;                         
        }                                                                                                          
                                                                                                                   
        void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)                                                
        {                                                                                                          
            // Handling the preview event here stops it before it tunnels on to the element's
            // descendants, and because WPF's preview and bubbling pair share one event args, the
            // following MouseRightButtonDown arrives already handled, so ordinary handlers on the
            // element, its children and its ancestors skip it.
            e.Handled = true;                                                                                      
        }         
    }                                                   
}
