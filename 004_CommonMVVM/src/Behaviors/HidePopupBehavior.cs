/*
 * Closes the associated Popup whenever the bindable HideTrigger changes, letting a view model
 * dismiss a popup through a bound bool.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace Common.MVVM.Behaviors
{
    public class HidePopupBehavior : Behavior<Popup>
    {
        public static readonly DependencyProperty HideTriggerProperty = DependencyProperty.Register(
            nameof(HideTrigger), typeof(bool), typeof(HidePopupBehavior), new PropertyMetadata(false, OnHideTriggerChanged));

        public bool HideTrigger                                                                              
        {                                                                                                     
            get => (bool)GetValue(HideTriggerProperty);                                                      
            set => SetValue(HideTriggerProperty, value);                                                     
        }

        static void OnHideTriggerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is HidePopupBehavior behavior)
                behavior.OnHideTriggerChanged();
        }

        void OnHideTriggerChanged()
        {
            // Runs on every change of HideTrigger, to true or back to false, since the new value
            // is not looked at; setting the same value twice fires nothing, so the view model has
            // to change the value to close the popup again.
            AssociatedObject.IsOpen = false;
        }
    }
}
