/*
 * Reports the start and end of a drag on a Slider's thumb through a bound command: it calls
 * Execute(true) when a drag begins and Execute(false) when it ends. OnAttached finds the template
 * part named "Thumb" and hooks its drag events, and OnDetaching unhooks the same handlers. If the
 * template has no part by that name, nothing is hooked and the command never runs.
 */
using Prism.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace Common.Crop.Behaviors
{
    public class SliderManipulationBehavior : Behavior<Slider>
    {
        public static readonly DependencyProperty ManipulationCommandProperty = DependencyProperty.Register
            ("ManipulationCommand", typeof(DelegateCommand<bool?>), typeof(SliderManipulationBehavior));

        public DelegateCommand<bool?> ManipulationCommand
        {
            get { return (DelegateCommand<bool?>)GetValue(ManipulationCommandProperty); }
            set { SetValue(ManipulationCommandProperty, value); }
        }

        protected override void OnAttached()
        {
            // Applying the template first creates the template parts, so FindName can return the
            // thumb even when the behavior is attached before the slider is loaded.
            this.AssociatedObject.ApplyTemplate();
            Thumb thumb = (Thumb)AssociatedObject.Template.FindName("Thumb", AssociatedObject);
            if (thumb != null)
            {
                thumb.DragStarted += OnDragStarted;
                thumb.DragCompleted += OnDragCompleted;
            }
        }

        protected override void OnDetaching()
        {
            Thumb thumb = (Thumb)AssociatedObject.Template.FindName("Thumb", AssociatedObject);
            if (thumb != null)
            {
                thumb.DragStarted -= OnDragStarted;
                thumb.DragCompleted -= OnDragCompleted;
            }
        }

        private void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Execute is called without checking CanExecute; with no command bound, the null check
            // makes the drag end do nothing.
            ManipulationCommand?.Execute(false);
        }

        private void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            ManipulationCommand?.Execute(true);
        }
    }
}
