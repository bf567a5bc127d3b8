/*
 * Mirrors the attached element's rendered width and height into properties on the behavior, and
 * runs an optional command each time that size changes. OnAttached subscribes to SizeChanged and
 * seeds both values at once, the handler refreshes them on every resize, and OnDetaching removes
 * the subscription.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Common.MVVM.Behaviors
{
    public class ActualSizeBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Registered as an attached property but read and written on the behavior instance itself
        /// through ActualWidth; with no metadata it starts at 0.0.
        /// </summary>
        private static readonly DependencyProperty ActualWidthProperty = DependencyProperty.RegisterAttached(
            "ActualWidth",
            typeof(double),
            typeof(ActualSizeBehavior));

        private static readonly DependencyProperty ActualHeightProperty = DependencyProperty.RegisterAttached(
            "ActualHeight",
            typeof(double),
            typeof(ActualSizeBehavior));

        public static readonly DependencyProperty SizeChangedCommandProperty = DependencyProperty.Register(
            "SizeChangedCommand",
            typeof(ICommand),
            typeof(ActualSizeBehavior));

        protected override void OnAttached()
        {
            AssociatedObject.SizeChanged += FrameworkElementSizeChanged;
            // Seeding here gives bindings a value before the first SizeChanged arrives; before
            // layout the element can still report 0.
            SetCurrentValue(ActualWidthProperty, AssociatedObject.ActualWidth);
            SetCurrentValue(ActualHeightProperty, AssociatedObject.ActualHeight);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SizeChanged -= FrameworkElementSizeChanged;
        }

        public double ActualWidth
        {
            get { return (double)GetValue(ActualWidthProperty); }
            set { SetValue(ActualWidthProperty, value); }
        }

        public double ActualHeight
        {
            get { return (double)GetValue(ActualHeightProperty); }
            set { SetValue(ActualHeightProperty, value); }
        }

        public ICommand SizeChangedCommand
        {
            get { return (ICommand)GetValue(SizeChangedCommandProperty); }
            set { SetValue(SizeChangedCommandProperty, value); }
        }

        private void FrameworkElementSizeChanged(
            object sender,
            SizeChangedEventArgs e)
        {
            var uiElement = sender as FrameworkElement;

            // SetCurrentValue changes the value without replacing a binding set on the property,
            // so an outward binding keeps working.
            SetCurrentValue(ActualWidthProperty, uiElement.ActualWidth);
            SetCurrentValue(ActualHeightProperty, uiElement.ActualHeight);

            // Runs only after both sizes are stored, and is skipped when no command is bound.
            SizeChangedCommand?.Execute(ActualWidthProperty);
        }
    }
}
