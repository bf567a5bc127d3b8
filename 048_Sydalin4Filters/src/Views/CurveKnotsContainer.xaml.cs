/*
 * Turns mouse presses, drags and releases over a canvas of curve knots into bound commands. Each
 * command gets the pointer position normalized to the control's size, with Y flipped so that 0 is
 * the bottom. A press on a knot or on the canvas captures the mouse on the canvas and starts a
 * drag. Moves during a drag with the left button held raise the move command. A release ends the
 * drag and raises either the up command or the double-click command, depending on the time since
 * the previous release.
 */
namespace Sydalin4.Filters.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class CurveKnotsContainer : ItemsControl
    {
        /// <summary>
        /// Bound command raised on each real pointer move during a drag, with the normalized
        /// position as its parameter.
        /// </summary>
        public ICommand ContainerMouseMoveCommand
        {
            get { return (ICommand)this.GetValue(ContainerMouseMoveCommandProperty); }
            set { this.SetValue(ContainerMouseMoveCommandProperty, value); }
        }

        public static readonly DependencyProperty ContainerMouseMoveCommandProperty =
            DependencyProperty.Register(nameof(ContainerMouseMoveCommand), typeof(ICommand), typeof(CurveKnotsContainer));

        public ICommand ContainerMouseDownCommand
        {
            get { return (ICommand)this.GetValue(ContainerMouseDownCommandProperty); }
            set { this.SetValue(ContainerMouseDownCommandProperty, value); }
        }

        public static readonly DependencyProperty ContainerMouseDownCommandProperty =
            DependencyProperty.Register(nameof(ContainerMouseDownCommand), typeof(ICommand), typeof(CurveKnotsContainer));

        public ICommand KnotMouseDownCommand
        {
            get { return (ICommand)this.GetValue(KnotMouseDownCommandProperty); }
            set { this.SetValue(KnotMouseDownCommandProperty, value); }
        }

        public static readonly DependencyProperty KnotMouseDownCommandProperty =
            DependencyProperty.Register(nameof(KnotMouseDownCommand), typeof(ICommand), typeof(CurveKnotsContainer));

        public ICommand KnotMouseUpCommand
        {
            get { return (ICommand)this.GetValue(KnotMouseUpCommandProperty); }
            set { this.SetValue(KnotMouseUpCommandProperty, value); }
        }

        public static readonly DependencyProperty KnotMouseUpCommandProperty =
            DependencyProperty.Register(nameof(KnotMouseUpCommand), typeof(ICommand), typeof(CurveKnotsContainer));

        public ICommand KnotMouseDoubleClickCommand
        {
            get { return (ICommand)this.GetValue(KnotMouseDoubleClickCommandProperty); }
            set { this.SetValue(KnotMouseDoubleClickCommandProperty, value); }
        }

        public static readonly DependencyProperty KnotMouseDoubleClickCommandProperty =
            DependencyProperty.Register(nameof(KnotMouseDoubleClickCommand), typeof(ICommand), typeof(CurveKnotsContainer));

        public CurveKnotsContainer()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Clamps the pointer to 0..ActualWidth and 0..ActualHeight, then scales it to 0..1 with Y
        /// inverted; for example (50, 25) in a 200x100 control gives (0.25, 0.75). The position is
        /// measured on DisplayContainer but clamped against this control's size, and a zero width
        /// or height makes the division yield NaN.
        /// </summary>
        private Point GetMousePosition()
        {
            var position = Mouse.GetPosition(this.DisplayContainer);
            position.X = position.X < 0 ? 0 : position.X;
            position.X = position.X > this.ActualWidth ? this.ActualWidth : position.X;
            position.Y = position.Y < 0 ? 0 : position.Y;
            position.Y = position.Y > this.ActualHeight ? this.ActualHeight : position.Y;
            position.X = position.X / this.ActualWidth;
            position.Y = 1 - position.Y / this.ActualHeight;
            return position;
        }

        /// <summary>
        /// Marking the press handled keeps routed handlers further up from running; the drag flag
        /// set here is what lets later moves raise the move command.
        /// </summary>
        private void DisplayCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            this._displayCanvas?.CaptureMouse();
            var position = this.GetMousePosition();
            this._isDragging = true;
            this.ContainerMouseDownCommand?.Execute(position);
        }

        private Point _lastMove;

        private void DisplayCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // The canvas is only remembered here, from the sender, so capture and release calls
            // elsewhere do nothing until the first move.
            this._displayCanvas = this._displayCanvas ?? (Canvas)sender;
            var p = e.GetPosition((IInputElement)sender);
            // Repeated move events at an unchanged position are ignored, so the command fires only
            // on actual movement.
            if (this._lastMove != p)
            {
                this._lastMove = p;
            }
            else
            {
                return;
            }
            if (!this._isDragging)
            {
                return;
            }

            // A drag flag still set while the left button is up raises nothing.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var position = this.GetMousePosition();
            this.ContainerMouseMoveCommand?.Execute(position);
        }
        
        private bool _isDragging;
        private Canvas _displayCanvas;
        /// <summary>
        /// Time of the previous release; it starts at DateTime.MinValue, so the first release is
        /// never taken as a double click.
        /// </summary>
        private DateTime _lastTimeClick;

        private void DisplayCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this._displayCanvas?.ReleaseMouseCapture();
            this._isDragging = false;

            var position = this.GetMousePosition();
            var timeNow = DateTime.Now;
            // Two releases under 500 ms apart count as a double click; releases at 0 ms and 300 ms
            // raise KnotMouseUpCommand and then KnotMouseDoubleClickCommand. This applies to any
            // release on the canvas, not only on knots.
            if ((timeNow - this._lastTimeClick).TotalMilliseconds < 500)
            {
                this.KnotMouseDoubleClickCommand?.Execute(position);
            }
            else
            {
                this.KnotMouseUpCommand?.Execute(position);
            }

            this._lastTimeClick = timeNow;
        }

        /// <summary>
        /// Handling the knot press stops it reaching outer handlers, so only KnotMouseDownCommand
        /// fires, while the drag state and capture match a canvas press.
        /// </summary>
        private void Ellipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this._displayCanvas?.CaptureMouse();
            e.Handled = true;
            this._isDragging = true;
            var position = this.GetMousePosition();
            this.KnotMouseDownCommand?.Execute(position);
        }
    }
}
