/*
 * Smooths vertical scrolling of the first ScrollViewer found inside the attached element, with two
 * modes driven by one DispatcherTimer. Wheel events do not scroll directly: each adds a signed
 * amount to _deltasQueue, and every tick removes about the square root of what remains, so a burst
 * of wheel clicks starts fast and slows as the queue drains. Pressing the middle button starts
 * auto-scroll instead: each tick scrolls by the square root of the pointer's vertical distance
 * from where the button went down. Any other mouse press, or a second middle press, ends both
 * modes.
 */
using Common.MVVM.Helper;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Common.MVVM.Behaviors
{
    using Cursors = System.Windows.Input.Cursors;

    public class AnimatedScrollBehavior : System.Windows.Interactivity.Behavior<FrameworkElement>
    {
        #region DependencyProperties

        /// <summary>
        /// Registered without metadata, so the default is 0; while ScrollSpeed stays 0, wheel
        /// events add nothing to the queue.
        /// </summary>
        public static readonly DependencyProperty ScrollSpeedProperty =
            DependencyProperty.RegisterAttached("ScrollSpeed", typeof(double), typeof(AnimatedScrollBehavior));

        /// <summary>
        /// Cap on the queue's size, taken from the element's ActualHeight when the ScrollViewer is
        /// first found; wheel events stop adding once the queue reaches it.
        /// </summary>
        private double _maxDeltasQueue;
        private Stopwatch _mouseEventsWatch = new Stopwatch();

        public double ScrollSpeed
        {
            get => (double)GetValue(ScrollSpeedProperty);
            set => SetValue(ScrollSpeedProperty, value);
        }

        #endregion DependencyProperties

        private DispatcherTimer _animationTimer;
        private ScrollViewer _scrollViewer;
        /// <summary>
        /// Signed pixels still to scroll: positive scrolls up (the offset decreases), negative
        /// scrolls down, and zero means the wheel animation is idle.
        /// </summary>
        private int _deltasQueue;
        /// <summary>
        /// Stopwatch time of the previous wheel event; it is reset to 0 when the queue drains, so
        /// the first event after a pause measures the time since attach.
        /// </summary>
        private long _firstMouseWheelEventTime;

        private Point _mouseStartMovePoin;
        private Point _mouseLastMovePoin;
        private bool _middleButtonPressed;
        private Cursor _defaultCursor;

        protected override void OnAttached()
        {
            base.OnAttached();

            _animationTimer = new DispatcherTimer();
            _animationTimer.Interval = new TimeSpan(0, 0, 0, 0, 1);
            _animationTimer.Tick += OnAnimationTimerTick;

            _mouseEventsWatch.Start();

            AssociatedObject.PreviewMouseWheel += OnPreviewMouseWheel;
            AssociatedObject.PreviewMouseDown += OnPreviewMouseDown;
            AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            _mouseEventsWatch.Stop();
            _animationTimer.Stop();
            AssociatedObject.PreviewMouseWheel -= OnPreviewMouseWheel;
            AssociatedObject.PreviewMouseDown -= OnPreviewMouseDown;
            AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
        }

        private ScrollViewer GetScrollViewer()
        {
            if (_scrollViewer == null)
            {
                _scrollViewer = UIHelper.FindChild<ScrollViewer>(AssociatedObject);
                _maxDeltasQueue = AssociatedObject.ActualHeight;
            }

            return _scrollViewer;
        }

        private void ScrollByMouseWheel(ScrollViewer scrollViewer)
        {
            // An empty queue stops the timer and resets the wheel timestamp, ending the animation
            // until the next wheel event.
            if (_deltasQueue == 0)
            {
                _animationTimer.Stop();
                _firstMouseWheelEventTime = 0;
                return;
            }

            // Example: a queue of 100 gives a step of 10, leaving 90; then 9 (the root of 90 is
            // about 9.49), leaving 81, and so on until a queue of 1 gives a step of 1 and the else
            // branch sets it to 0.
            var delta = (int)Math.Round(Math.Sqrt(Math.Abs(_deltasQueue)), 0, MidpointRounding.AwayFromZero);
            delta *= Math.Sign(_deltasQueue);

            var offset = CalcOffset(scrollViewer, delta);
            scrollViewer?.ScrollToVerticalOffset(offset);

            if (Math.Abs(_deltasQueue) > Math.Abs(delta))
                _deltasQueue -= delta;
            else
                _deltasQueue = 0;
        }

        private void ScrollByMouseMove(ScrollViewer scrollViewer)
        {
            // Positive when the pointer is above the start point, which scrolls up; 49 px above
            // gives 7 px per tick upward, and 49 px below gives 7 px downward.
            var diff = _mouseStartMovePoin.Y - _mouseLastMovePoin.Y;
            var delta = (int)Math.Round(Math.Sqrt(Math.Abs(diff)), 0, MidpointRounding.AwayFromZero);
            delta *= Math.Sign(diff);
            var offset = CalcOffset(scrollViewer, delta);
            scrollViewer?.ScrollToVerticalOffset(offset);
        }

        private void OnAnimationTimerTick(object sender, EventArgs e)
        {
            var scrollViewer = GetScrollViewer();
            if (scrollViewer == null)
                return;

            if (_middleButtonPressed)
                ScrollByMouseMove(scrollViewer);
            else
                ScrollByMouseWheel(scrollViewer);
        }

        private void StopScrolling(MouseButtonEventArgs e)
        {
            if (_middleButtonPressed)
            {
                _middleButtonPressed = false;
                _animationTimer.Stop();
                AssociatedObject.Cursor = _defaultCursor;

                e.Handled = true;
            }

            // A press during the wheel animation drops the remaining queue, so the scroll stops on
            // the next tick.
            if (_deltasQueue != 0)
            {
                _deltasQueue = 0;
                e.Handled = true;
            }
        }

        private double CalcOffset(ScrollViewer scrollViewer, double delta)
        {
            // A positive delta moves toward the top; the result is then clamped to the range 0 to
            // ExtentHeight.
            var result = scrollViewer.VerticalOffset - delta;

            if (result < 0)
                result = 0;
            else if (result > scrollViewer.ExtentHeight)
                result = scrollViewer.ExtentHeight;

            return result;
        }

        #region Event Handlers
        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_middleButtonPressed)
            {
                _mouseLastMovePoin = e.GetPosition(AssociatedObject);
                var diff = _mouseStartMovePoin.Y - _mouseLastMovePoin.Y;
                if (diff > 0)
                {
                    if (AssociatedObject.Cursor != Cursors.ScrollN)
                        AssociatedObject.Cursor = Cursors.ScrollN;
                }
                else
                {
                    if (AssociatedObject.Cursor != Cursors.ScrollS)
                        AssociatedObject.Cursor = Cursors.ScrollS;
                }

                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.MiddleButton == MouseButtonState.Pressed && !_middleButtonPressed)
            {
                _middleButtonPressed = true;
                _mouseStartMovePoin = e.GetPosition(AssociatedObject);
                _defaultCursor = AssociatedObject.Cursor;
                AssociatedObject.Cursor = Cursors.ScrollAll;
                _animationTimer.Start();
                e.Handled = true;
            }
            else
            {
                StopScrolling(e);
            }
        }

        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (_middleButtonPressed)
            {
                e.Handled = true;
                return;
            }

            var scrollViewer = GetScrollViewer();

            var timeDelta = _mouseEventsWatch.ElapsedMilliseconds - _firstMouseWheelEventTime;
            _firstMouseWheelEventTime = _mouseEventsWatch.ElapsedMilliseconds;

            var delta = Math.Abs(e.Delta * ScrollSpeed); // calculate a linear offset
            // A divider of 1 or less (clamped to 1) cancels the event, and a larger divider keeps
            // more of it. With Delta 120 and ScrollSpeed 1: an empty queue and 10000 ms since the
            // last event give log10(100) = 2, so 60 is queued; 50 ms gives about 0.85, clamped to
            // 1, so nothing; a queue of 400 with 100 ms between events gives 2 × ln 20 ≈ 6, adding
            // 99 after truncation.
            var deltaDivider = _deltasQueue == 0
                ? Math.Log10(Math.Sqrt(timeDelta))
                : Math.Log10(timeDelta) * Math.Log(Math.Sqrt(Math.Abs(_deltasQueue))); // calculate a oscillating divider
            if (deltaDivider < 1)
                deltaDivider = 1;
            delta -= delta / deltaDivider; // calculate a logarithm offset 
            delta *= Math.Sign(e.Delta);

            // Reversing the wheel direction drops whatever is still queued, so the scroll turns at
            // once.
            if (Math.Sign(_deltasQueue) != Math.Sign(delta))
                _deltasQueue = 0;

            if (Math.Abs(_deltasQueue) < _maxDeltasQueue)
                _deltasQueue += (int)Math.Truncate(delta);

            if (!_animationTimer.IsEnabled)
                _animationTimer.Start();
            e.Handled = true;
        }

        #endregion Event Handlers
    }
}
