/*
 * Captures each touch to the control where it began, so the control keeps getting that touch's
 * events until the finger lifts, even if it moves off the control. Capture is taken on
 * PreviewTouchDown and released on PreviewTouchUp for the same TouchDevice, and neither event is
 * marked handled.
 */
using System.Windows.Interactivity;
using System.Windows.Controls;
using System.Windows.Input;
using UserControl = System.Windows.Controls.UserControl;

namespace Common.MVVM.Behaviors
{
    public class TouchCaptureBehavior : Behavior<Control>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewTouchDown += OnPreviewTouchDown;
            AssociatedObject.PreviewTouchUp += OnPreviewTouchUp;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewTouchDown -= OnPreviewTouchDown;
            AssociatedObject.PreviewTouchUp -= OnPreviewTouchUp;

            base.OnDetaching();
        }

        private void OnPreviewTouchUp(object sender, TouchEventArgs e)
        {
            if (sender is Control c)
            {
                c.ReleaseTouchCapture(e.TouchDevice);
            }
        }

        private void OnPreviewTouchDown(object sender, TouchEventArgs e)
        {
            if (sender is Control c)
            {
                e.TouchDevice.Capture(c);
            }
        }
    }
}
