/*
 * Closes the window it is attached to when the bindable CloseTrigger turns true, so a view model
 * can close its view by setting a bool instead of holding a Window reference.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace Common.MVVM.Behaviors
{
    public class CloseWindowBehavior : Behavior<Window>
    {
        /// <summary>
        /// Default is false, and the change callback fires only when the value actually changes, so
        /// setting true again while it is already true does nothing.
        /// </summary>
        public static readonly DependencyProperty CloseTriggerProperty = DependencyProperty.Register(
            nameof(CloseTrigger), typeof(bool), typeof(CloseWindowBehavior), new PropertyMetadata(false, OnCloseTriggerChanged));

        public bool CloseTrigger                                                                              
        {                                                                                                     
            get => (bool)GetValue(CloseTriggerProperty);                                                      
            set => SetValue(CloseTriggerProperty, value);                                                     
        }

        static void OnCloseTriggerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CloseWindowBehavior behavior)
                behavior.OnCloseTriggerChanged();
        }

        void OnCloseTriggerChanged()
        {
            if (CloseTrigger)
                AssociatedObject.Close();
        }
    }
}
