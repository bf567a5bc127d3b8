/*
 * Switches a FrameworkElement's cursor between an open and a closed hand while the left button is
 * held. The open hand is set on attach and again on Loaded, where the press and release handlers
 * are subscribed: a Thumb gets its DragStarted and DragCompleted events, and any other element
 * gets MouseLeftButtonDown and MouseLeftButtonUp. A drag start or button press shows the closed
 * hand, and a drag completion or button release restores the open hand.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Common.Cursors.Enums;
using Common.Cursors.Helpers;
using Common.Cursors.Native;
using Common.Cursors.Native.Enums;
using Common.Cursors.Native.Types;

namespace Common.Cursors.Behaviors
{
    /// <summary>
    /// Поведение для применения для фреймворк компонентов иконок курсоров "Рука-Hand" - "Рука-ладонь - HandOpen" и "Рука-ладонь - HandClosed".
    /// </summary>
    public class HandOpenClosedBehavior : System.Windows.Interactivity.Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Loaded += this.OnLoaded;
            this.AssociatedObject.Cursor = CursorHelper.Instance.HandOpen;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Detaching removes whichever pair of handlers OnLoaded added, chosen by the same
            // Thumb test, so the two branches must stay in step.
            if (this.AssociatedObject is not null)
            {
                this.AssociatedObject.Loaded -= this.OnLoaded;
                if (this.AssociatedObject is Thumb thumb)
                {
                    thumb.DragStarted -= this.OnThumbDragStarted;
                    thumb.DragCompleted -= this.OnThumbDragCompleted;
                }
                else
                {
                    this.AssociatedObject.MouseLeftButtonDown -= this.OnMouseLeftButtonDown;
                    this.AssociatedObject.MouseLeftButtonUp -= this.OnMouseLeftButtonUp;
                }
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.Cursor = CursorHelper.Instance.HandOpen;

            // A Thumb uses its drag events, which report the start and end of a drag, instead of
            // the raw button events.
            if (this.AssociatedObject is Thumb thumb)
            {
                thumb.DragStarted += this.OnThumbDragStarted;
                thumb.DragCompleted += this.OnThumbDragCompleted;
            }
            else
            {
                this.AssociatedObject.MouseLeftButtonDown += this.OnMouseLeftButtonDown;
                this.AssociatedObject.MouseLeftButtonUp += this.OnMouseLeftButtonUp;
            }
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.SetHandOpenClosedCursor(sender, true);
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.SetHandOpenClosedCursor(sender, false);
        }

        private void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            this.SetHandOpenClosedCursor(sender, true);
        }

        private void OnThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            this.SetHandOpenClosedCursor(sender, false);
        }

        private void SetHandOpenClosedCursor(object sender, bool isHandOpen)
        {
            // The sender is the element the handler was attached to, that is, the associated
            // object; any other sender is ignored.
            if (sender is FrameworkElement element)
            {
                element.Cursor = isHandOpen ? CursorHelper.Instance.HandOpen : CursorHelper.Instance.HandClosed;
            }
        }
    }
}
