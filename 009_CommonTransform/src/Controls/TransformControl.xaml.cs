/*
 * Lets the user move, resize and rotate a frame over a foreground image, and turns the frame's
 * final placement into an affine Matrix held in Transform. When ForegroundImage is set, the
 * current Transform is split into frame size, angle, mirroring and offset. The size, move and
 * rotate thumbs then edit GridSize, OffsetX/OffsetY and Angle. The snapshot taken when a drag
 * starts is the base for every delta step, and when a drag ends CalculateTransform reads three
 * frame corners back. The model values (GridSize, offsets, viewbox size) are also kept multiplied
 * by Scale in the View* properties for display.
 */
using Common.Cursors.Helpers;
using Common.Infrastructure.Enums;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Common.Transform.Controls
{
    public partial class TransformControl : UserControl
    {
        #region private consts

        /// <summary>
        /// Smallest frame width and height a left, right, top or bottom resize can reach while
        /// shrinking from the size the drag started with.
        /// </summary>
        private const double MinResizeWidth = 50;
        private const double MinResizeHeight = 50;

        #endregion

        #region private fieled

        /// <summary>
        /// The thumb being dragged, or null when no size or move drag is in progress; its alignment
        /// tells ResizeGrid which edges move.
        /// </summary>
        private FrameworkElement _resizeThumb;
        /// <summary>
        /// Texture size divided by image pixel size, set in CalculateInitialSize and reused by
        /// CalculateTransform to build the unmoved corner points.
        /// </summary>
        private double _previewScaleX;
        private double _previewScaleY;
        /// <summary>
        /// Holds the image pixel width after CalculateInitialSize, but the frame width from
        /// GridSize once a drag starts; _initialHeight follows the same pattern.
        /// </summary>
        private double _initialWidth;
        private double _initialHeight;
        /// <summary>
        /// Image width over height, used when IsLockSize is on; for a 400x200 image it is 2.
        /// </summary>
        private double _ratio;
        /// <summary>
        /// Frame offsets at drag start; every ResizeGrid call starts again from these rather than
        /// adding up step results.
        /// </summary>
        private double _initialOffsetX;
        private double _initialOffsetY;
        private double _initialAngle;
        /// <summary>
        /// Inverse of the frame's rotation about its centre at drag start; used only to compute
        /// _initialLeftPoint.
        /// </summary>
        private Matrix _initialMatrix;
        /// <summary>
        /// Rotation by -Angle that turns a screen-space drag delta into the frame's own x/y axes.
        /// </summary>
        private Matrix _rotateMatrix = Matrix.Identity;
        /// <summary>
        /// Mouse position relative to Root when a size or move drag started.
        /// </summary>
        private Point _originalPosition;
        /// <summary>
        /// Position of the CenterPoint element relative to Root, the pivot for the rotate thumb.
        /// </summary>
        private Point _centerPoint;
        /// <summary>
        /// Vector from the pivot to the mouse when a rotate drag started; later mouse vectors are
        /// measured against it.
        /// </summary>
        private Vector _originalVector;
        /// <summary>
        /// The bottom-left corner (0, height) taken back through the inverse starting rotation, so
        /// that rotating it again about the new centre shows how far that corner drifts after a
        /// resize.
        /// </summary>
        private Point _initialLeftPoint;
        /// <summary>
        /// True between DragStarted and DragCompleted of any thumb; while set, mouse wheel events
        /// are not forwarded.
        /// </summary>
        private bool _isChanging;

        #endregion

        #region private properties

        /// <summary>
        /// Both cursors come from the shared CursorHelper instance on each read.
        /// </summary>
        private Cursor _handOpen => CursorHelper.Instance.HandOpen;
        private Cursor _handClosed => CursorHelper.Instance.HandClosed;

        #endregion

        #region public contructor

        public TransformControl()
        {
            InitializeComponent();
            // The move thumb shows an open hand until a drag on it starts.
            ThumbMove.Cursor = _handOpen;
        }

        #endregion

        #region dependency properties

        public static readonly DependencyProperty ZoomModeProperty = DependencyProperty.Register("ZoomMode", typeof(ZoomModeEnum), typeof(TransformControl), new UIPropertyMetadata(ZoomModeEnum.Fit));
        /// <summary>
        /// Scale is the display zoom; its callback multiplies the viewbox size, offsets and grid
        /// size into the View* properties.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(TransformControl), new UIPropertyMetadata(1d, new PropertyChangedCallback(OnScaleChanged)));
         public static readonly DependencyProperty ViewboxWidthProperty = DependencyProperty.Register("ViewboxWidth", typeof(double), typeof(TransformControl), new UIPropertyMetadata(0d));
         public static readonly DependencyProperty ViewboxHeightProperty = DependencyProperty.Register("ViewboxHeight", typeof(double), typeof(TransformControl), new UIPropertyMetadata(0d));
         /// <summary>
         /// Each new image re-derives the frame size, angle and offsets from the current Transform.
         /// </summary>
         public static readonly DependencyProperty ForegroundImageProperty = DependencyProperty.Register("ForegroundImage", typeof(BitmapSource), typeof(TransformControl), new UIPropertyMetadata(null, new PropertyChangedCallback(OnForegroundImageChanged)));
         public static readonly DependencyProperty BackgroundImageProperty = DependencyProperty.Register("BackgroundImage", typeof(BitmapSource), typeof(TransformControl), new UIPropertyMetadata(null, null));
         /// <summary>
         /// ZoomPosition is added to the offsets before scaling; see OnZoomPositionPropertyChanged.
         /// </summary>
         public static readonly DependencyProperty ZoomPositionProperty = DependencyProperty.Register("ZoomPosition", typeof(Point), typeof(TransformControl), new UIPropertyMetadata(new Point(0, 0), new PropertyChangedCallback(OnZoomPositionPropertyChanged)));
        public static readonly DependencyProperty TransformProperty = DependencyProperty.Register("Transform", typeof(Matrix), typeof(TransformControl), new PropertyMetadata(Matrix.Identity));
        /// <summary>
        /// Each Angle change is copied to RotationCursorAngle.
        /// </summary>
        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(TransformControl), new PropertyMetadata(.0, OnAnglePropertyChangedCallback));
        public static readonly DependencyProperty GridSizeProperty = DependencyProperty.Register("GridSize", typeof(Size), typeof(TransformControl), new PropertyMetadata(new Size(0, 0), OnGridSizePropertyChanged));
        public static readonly DependencyProperty OffsetXProperty = DependencyProperty.Register("OffsetX", typeof(double), typeof(TransformControl), new PropertyMetadata(0.0d));
        public static readonly DependencyProperty OffsetYProperty = DependencyProperty.Register("OffsetY", typeof(double), typeof(TransformControl), new PropertyMetadata(0.0d));
        public static readonly DependencyProperty GridScaleXProperty = DependencyProperty.Register("GridScaleX", typeof(double), typeof(TransformControl), new PropertyMetadata(1.0d));
        public static readonly DependencyProperty GridScaleYProperty = DependencyProperty.Register("GridScaleY", typeof(double), typeof(TransformControl), new PropertyMetadata(1.0d));
        public static readonly DependencyProperty MouseWheelCommandProperty = DependencyProperty.Register("MouseWheelCommand", typeof(ICommand), typeof(TransformControl), new PropertyMetadata(null));
        public static readonly DependencyProperty RotationCursorAngleProperty = DependencyProperty.Register("RotationCursorAngle", typeof(double), typeof(TransformControl), new PropertyMetadata(0.0d));
        public static readonly DependencyProperty TextureHeightProperty = DependencyProperty.Register("TextureHeight", typeof(double), typeof(TransformControl), new PropertyMetadata(0.0d));
        public static readonly DependencyProperty TextureWidthProperty = DependencyProperty.Register("TextureWidth", typeof(double), typeof(TransformControl), new PropertyMetadata(0.0d));
        public static readonly DependencyProperty ViewWidthProperty = DependencyProperty.Register("ViewWidth", typeof(double), typeof(TransformControl), new UIPropertyMetadata(0.0d));
        public static readonly DependencyProperty ViewHeightProperty = DependencyProperty.Register("ViewHeight", typeof(double), typeof(TransformControl), new UIPropertyMetadata(0.0d));
        public static readonly DependencyProperty ViewOffsetXProperty = DependencyProperty.Register("ViewOffsetX", typeof(double), typeof(TransformControl), new PropertyMetadata(0.0d));
        public static readonly DependencyProperty ViewOffsetYProperty = DependencyProperty.Register("ViewOffsetY", typeof(double), typeof(TransformControl), new PropertyMetadata(0.0d));
        public static readonly DependencyProperty ViewGridSizeProperty = DependencyProperty.Register("ViewGridSize", typeof(Size), typeof(TransformControl), new PropertyMetadata(new Size()));
        /// <summary>
        /// Used as a trigger: any change of its value rebuilds Transform from the frame corners,
        /// whatever the new value is.
        /// </summary>
        public static readonly DependencyProperty ImageOrientationTriggerProperty = DependencyProperty.Register("ImageOrientationTrigger", typeof(bool), typeof(TransformControl), new PropertyMetadata(OnImageOrientationChangedProperty));
        /// <summary>
        /// When true, resizing one axis changes the other by _ratio so the image proportions are
        /// kept.
        /// </summary>
        public static readonly DependencyProperty IsLockSizeProperty = DependencyProperty.Register("IsLockSize", typeof(bool), typeof(TransformControl));

        #region DP ZoomMode

        public ZoomModeEnum ZoomMode
        {
            get { return (ZoomModeEnum)GetValue(ZoomModeProperty); }
            set { SetValue(ZoomModeProperty, value); }
        }

        #endregion

        #region DP IsLockSize

        public bool IsLockSize
        {
            get { return (bool)GetValue(IsLockSizeProperty); }
            set { SetValue(IsLockSizeProperty, value); }
        }

        #endregion

        #region DP ImageOrientationTrigger

        public bool ImageOrientationTrigger
        {
            get { return (bool)GetValue(ImageOrientationTriggerProperty); }
            set { SetValue(ImageOrientationTriggerProperty, value); }
        }

        #endregion

        #region DPViewGridSize

        public Size ViewGridSize
        {
            get { return (Size)GetValue(ViewGridSizeProperty); }
            set { SetValue(ViewGridSizeProperty, value); }
        }

        #endregion

        #region DPViewWidth

        public double ViewWidth
        {
            get { return (double)GetValue(ViewWidthProperty); }
            set { SetValue(ViewWidthProperty, value); }
        }

        #endregion

        #region DPViewHeight

        public double ViewHeight
        {
            get { return (double)GetValue(ViewHeightProperty); }
            set { SetValue(ViewHeightProperty, value); }
        }

        #endregion

        #region DPViewOffsetX

        public double ViewOffsetX
        {
            get { return (double)GetValue(ViewOffsetXProperty); }
            set { SetValue(ViewOffsetXProperty, value); }
        }

        #endregion

        #region DPViewOffsetY

        public double ViewOffsetY
        {
            get { return (double)GetValue(ViewOffsetYProperty); }
            set { SetValue(ViewOffsetYProperty, value); }
        }

        #endregion

        #region DPViewboxWidth

        public double ViewboxWidth
        {
            get { return (double)GetValue(ViewboxWidthProperty); }
            set { SetValue(ViewboxWidthProperty, value); }
        }

        #endregion

        #region DPViewboxHeight

        public double ViewboxHeight
        {
            get { return (double)GetValue(ViewboxHeightProperty); }
            set { SetValue(ViewboxHeightProperty, value); }
        }

        #endregion

        #region DPForegroundImage

        public System.Windows.Media.Imaging.BitmapSource ForegroundImage
        {
            get { return (System.Windows.Media.Imaging.BitmapSource)GetValue(ForegroundImageProperty); }
            set { SetValue(ForegroundImageProperty, value); }
        }

        #endregion

        #region DPBackgroundImage

        public System.Windows.Media.Imaging.BitmapSource BackgroundImage
        {
            get { return (System.Windows.Media.Imaging.BitmapSource)GetValue(BackgroundImageProperty); }
            set { SetValue(BackgroundImageProperty, value); }
        }

        #endregion

        #region DPZoomPosition

        public Point ZoomPosition
        {
            get { return (Point)GetValue(ZoomPositionProperty); }
            set { SetValue(ZoomPositionProperty, value); }
        }

        #endregion

        #region DPScale

        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        #endregion

        #region DPTransform

        public Matrix Transform
        {
            get { return (Matrix)GetValue(TransformProperty); }
            set { SetValue(TransformProperty, value); }
        }

        #endregion

        #region DPAngle

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        #endregion

        #region DPGridSize

        public Size GridSize
        {
            get { return (Size)GetValue(GridSizeProperty); }
            set
            {
                SetValue(GridSizeProperty, value);
                // GridSizeProperty's own callback computes the same ViewGridSize, so either path
                // leaves it equal to GridSize times Scale.
                ViewGridSize = new Size(value.Width * Scale, value.Height * Scale);
            }
        }

        #endregion

        #region OffsetX

        public double OffsetX
        {
            get { return (double)GetValue(OffsetXProperty); }
            set
            {
                SetValue(OffsetXProperty, value);
                // ViewOffsetX is refreshed here in the CLR setter, since OffsetXProperty registers
                // no change callback. With OffsetX 10, ZoomPosition.X 5 and Scale 2 it is 30.
                ViewOffsetX = (OffsetX + ZoomPosition.X) * Scale;
            }
        }

        #endregion

        #region OffsetY

        public double OffsetY
        {
            get { return (double)GetValue(OffsetYProperty); }
            set
            {
                SetValue(OffsetYProperty, value);
                ViewOffsetY = (OffsetY + ZoomPosition.Y) * Scale;
            }
        }

        #endregion

        #region GridScaleX

        public double GridScaleX
        {
            get { return (double)GetValue(GridScaleXProperty); }
            set { SetValue(GridScaleXProperty, value); }
        }

        #endregion

        #region GridScaleY

        public double GridScaleY
        {
            get { return (double)GetValue(GridScaleYProperty); }
            set { SetValue(GridScaleYProperty, value); }
        }

        #endregion

        #region MouseWheelCommand

        public ICommand MouseWheelCommand
        {
            get { return (ICommand)GetValue(MouseWheelCommandProperty); }
            set { SetValue(MouseWheelCommandProperty, value); }
        }

        #endregion

        #region RotationCursorAngle

        public double RotationCursorAngle
        {
            get { return (double)GetValue(RotationCursorAngleProperty); }
            set { SetValue(RotationCursorAngleProperty, value); }
        }

        #endregion

        #region TextureHeight

        public double TextureHeight
        {
            get { return (double)GetValue(TextureHeightProperty); }
            set { SetValue(TextureHeightProperty, value); }
        }

        #endregion

        #region TextureWidth

        public double TextureWidth
        {
            get { return (double)GetValue(TextureWidthProperty); }
            set { SetValue(TextureWidthProperty, value); }
        }

        #endregion

        #endregion

        #region custom dp events

        /// <summary>
        /// Rebuilds Transform from where the three frame corners now sit in OriginalCanvas.
        /// </summary>
        protected static void OnImageOrientationChangedProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is TransformControl control)
            {
                control.SetValue(TransformProperty, control.CalculateTransform());
            }
        }

        /// <summary>
        /// Applies the new zoom position to both display offsets at the current Scale.
        /// </summary>
        private static void OnZoomPositionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var newValue = (Point)args.NewValue;

            if (d is TransformControl tc)
            {
                tc.ViewOffsetX = (tc.OffsetX + newValue.X) * tc.Scale;
                tc.ViewOffsetY = (tc.OffsetY + newValue.Y) * tc.Scale;
            }
        }

        /// <summary>
        /// Keeps ViewGridSize equal to the new GridSize times Scale; a 100x50 grid at Scale 2 shows
        /// as 200x100.
        /// </summary>
        private static void OnGridSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var newValue = (Size)args.NewValue;

            if (d is TransformControl tc)
            {
                tc.ViewGridSize = new Size(newValue.Width * tc.Scale, newValue.Height * tc.Scale);
            }
        }

        /// <summary>
        /// Recomputes every display value from its model value and the new scale, so a zoom change
        /// never alters GridSize, OffsetX or OffsetY themselves.
        /// </summary>
        private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            var newValue = (double)args.NewValue;

            if (d is TransformControl tc)
            {
                // With ViewboxHeight 300 and Scale 2, ViewHeight becomes 600.
                tc.ViewHeight = tc.ViewboxHeight * newValue;
                tc.ViewWidth = tc.ViewboxWidth * newValue;

                tc.ViewOffsetX = (tc.OffsetX + tc.ZoomPosition.X) * newValue;
                tc.ViewOffsetY = (tc.OffsetY + tc.ZoomPosition.Y) * newValue;
                tc.ViewGridSize = new Size(tc.GridSize.Width * newValue, tc.GridSize.Height * newValue);
            }
        }

        /// <summary>
        /// Keeps the rotation cursor turned to match the frame angle.
        /// </summary>
        private static void OnAnglePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TransformControl tc)
            {
                tc.SetValue(RotationCursorAngleProperty, tc.Angle);
            }
        }

        #endregion

        #region event handles

        /// <summary>
        /// While a thumb drag is in progress the wheel event is left unhandled, so no zoom command
        /// runs mid-drag.
        /// </summary>
        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!_isChanging)
            {
                this.MouseWheelCommand?.Execute(e);
                // Marked handled even when no command is bound, so the wheel does nothing here.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Ignores senders that are not a TransformControl, then re-derives the frame from the new
        /// image.
        /// </summary>
        private static void OnForegroundImageChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as TransformControl;

            if (control == null)
            {
                return;
            }

            control.CalculateInitialSize();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Splits the current Transform into the frame's size, angle, mirroring and offsets, so the
        /// frame starts over the image where the Transform puts it. Needs
        /// TextureWidth/TextureHeight and ViewboxWidth/ViewboxHeight set first, since it reads
        /// them.
        /// </summary>
        private void CalculateInitialSize()
        {
            // With no image both viewboxes are hidden and every frame value is left as it was.
            if (ForegroundImage == null)
            {
                ViewboxOriginal.Visibility = Visibility.Hidden;
                ViewboxTransformGrid.Visibility = Visibility.Hidden;

                return;
            }
            else
            {
                ViewboxOriginal.Visibility = Visibility.Visible;
                ViewboxTransformGrid.Visibility = Visibility.Visible;
            }

            // Pixel sizes here, though drag start later overwrites these fields with the frame
            // size.
            _initialWidth = ForegroundImage.PixelWidth;
            _initialHeight = ForegroundImage.PixelHeight;

            // For a 1000 px wide image on a 500 wide texture, _previewScaleX is 0.5.
            _previewScaleX = this.TextureWidth / _initialWidth;
            _previewScaleY = this.TextureHeight / _initialHeight;

            // A zero pixel height would make this ratio infinite.
            _ratio = _initialWidth / _initialHeight;

            // The length of each basis row is the scale along that axis, whatever the rotation.
            // For example, M11 = 0 and M12 = 2 give scaleX = 2.
            var scaleX = Math.Sqrt(Math.Pow(this.Transform.M11, 2) + Math.Pow(this.Transform.M12, 2));
            var scaleY = Math.Sqrt(Math.Pow(this.Transform.M21, 2) + Math.Pow(this.Transform.M22, 2));
            // Frame size is image pixels times the Transform's axis scale times the preview scale;
            // a 1000x500 image at scale 1 on a 500x250 texture gives 500x250.
            GridSize = new Size(_initialWidth * scaleX * _previewScaleX, _initialHeight * scaleY * _previewScaleY);

            // This reads the rotation in degrees from the second row (the image of the y axis). The
            // frame's Angle is set to the opposite sign of that value.
            var angle = Math.Atan2(this.Transform.M21, this.Transform.M22) * (180 / Math.PI);
            Angle = -angle;

            // Builds the frame's own placement about its centre: the rotation first, then, if
            // mirrored, a horizontal flip applied before it.
            var gridTransform = Matrix.Identity;
            gridTransform.RotateAt(-angle, GridSize.Width / 2.0, GridSize.Height / 2.0);
            // A negative determinant means the Transform mirrors the image, so the frame is
            // flipped on x; otherwise the flip is cleared.
            if (this.Transform.Determinant < 0)
            {
                GridScaleX = -1;
                gridTransform.ScaleAtPrepend(GridScaleX, GridScaleY, GridSize.Width / 2.0, GridSize.Height / 2.0);
            }
            else
            {
                GridScaleX = 1;
            }

            // Where the frame's origin lands after its own rotation and flip, compared with where
            // the Transform puts the image origin.
            var gridOffset = gridTransform.Transform(new Point());
            var imgOffset = this.Transform.Transform(new Point());
            // The offset moves the frame so that both origins meet; with no rotation or flip
            // gridOffset is (0,0) and the offset is the Transform's translation.
            OffsetX = imgOffset.X - gridOffset.X;
            OffsetY = imgOffset.Y - gridOffset.Y;

            // Refreshes the display size after the new image in case Scale did not change.
            ViewHeight = ViewboxHeight * Scale;
            ViewWidth = ViewboxWidth * Scale;
        }

        #endregion

        #region image transform thumbs handle

        /// <summary>
        /// Each step measures from the drag start point, not the last step, so rounding does not
        /// build up over a long drag.
        /// </summary>
        private void OnSizeThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (_resizeThumb == null)
            {
                return;
            }

            var newPosition = Mouse.GetPosition(this.Root);
            // Dividing by Scale turns screen pixels into unzoomed frame units; a 20 px move at
            // Scale 2 is 10 units.
            var deltaPosition = new Point((newPosition.X - _originalPosition.X) / Scale, (newPosition.Y - _originalPosition.Y) / Scale);
            // Rotated into the frame's own axes: at Angle 90 a screen delta of (0,10) becomes
            // (10,0), along the frame's width.
            var untransformedP = _rotateMatrix.Transform(deltaPosition);

            // The frame-local delta drives edge resizing and the screen delta drives a whole-frame
            // move.
            ResizeGrid(untransformedP, deltaPosition,
                _resizeThumb.HorizontalAlignment, _resizeThumb.VerticalAlignment);

            e.Handled = true;
        }

        /// <summary>
        /// Snapshots the frame size, offsets and rotation that every later DragDelta step works
        /// from.
        /// </summary>
        private void OnSizeThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            _isChanging = true;
            // The sender must be a FrameworkElement; its alignment identifies which edge or corner
            // it is.
            _resizeThumb = (FrameworkElement)sender;
            if (_resizeThumb == ThumbMove)
            {
                ThumbMove.Cursor = _handClosed;
            }
            _originalPosition = Mouse.GetPosition(this.Root);

            // From here on _initialWidth and _initialHeight hold the frame size, not the image
            // pixels.
            var initialSize = new Point(this.GridSize.Width, this.GridSize.Height);
            _initialWidth = initialSize.X;
            _initialHeight = initialSize.Y;
            _initialOffsetX = OffsetX;
            _initialOffsetY = OffsetY;
            _initialMatrix = Matrix.Identity;
            // Inverse of the frame's rotation about its centre, taken at the angle the drag began
            // with.
            _initialMatrix.RotateAt(Angle, _initialWidth / 2, _initialHeight / 2);
            _initialMatrix.Invert();
            // At Angle 0 this is simply (0, height).
            _initialLeftPoint = _initialMatrix.Transform(new Point(0, _initialHeight));

            // Turns screen deltas by -Angle into frame-local deltas for the rest of the drag.
            var rotateMatrix = Matrix.Identity;
            rotateMatrix.Rotate(-Angle);
            _rotateMatrix = rotateMatrix;
        }

        /// <summary>
        /// Restores the open-hand cursor if the move thumb was dragged, clears the drag state and
        /// rebuilds Transform from the final corner positions.
        /// </summary>
        private void OnSizeThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (_resizeThumb == ThumbMove)
            {
                ThumbMove.Cursor = _handOpen;
            }


            _resizeThumb = null;
            _isChanging = false;

            this.Transform = CalculateTransform();
            this.SetValue(TransformProperty, CalculateTransform());
        }

        /// <summary>
        /// Works out the new frame size and offsets from the drag-start snapshot plus one delta.
        /// dragDelta is in the frame's axes and dragDeltaUntransformed in screen axes, both
        /// unzoomed. Results go through GridSize, OffsetX and OffsetY so the display values follow.
        /// </summary>
        private void ResizeGrid(Point dragDelta, Point dragDeltaUntransformed, HorizontalAlignment resizerHorizontalAlignment, VerticalAlignment resizerVerticalAlignment)
        {
            // When the frame is mirrored on x, the thumb drawn on the left controls the frame's
            // right edge and the reverse.
            if (GridScaleX < 0)
            {
                if (resizerHorizontalAlignment == HorizontalAlignment.Left)
                {
                    resizerHorizontalAlignment = HorizontalAlignment.Right;
                }
                else if (resizerHorizontalAlignment == HorizontalAlignment.Right)
                {
                    resizerHorizontalAlignment = HorizontalAlignment.Left;
                }
            }

            // The same swap for a vertical flip.
            if (GridScaleY < 0)
            {
                if (resizerVerticalAlignment == VerticalAlignment.Top)
                {
                    resizerVerticalAlignment = VerticalAlignment.Bottom;
                }
                else if (resizerVerticalAlignment == VerticalAlignment.Bottom)
                {
                    resizerVerticalAlignment = VerticalAlignment.Top;
                }
            }

            // Always starts from the drag-start size and offsets, so the delta is the total
            // movement since the drag began.
            var width = _initialWidth;
            var height = _initialHeight;
            var offsetX = _initialOffsetX;
            var offsetY = _initialOffsetY;
            var angleR = Angle * (Math.PI / 180);

            // Largest inward delta that still leaves at least the minimum size; a 200 wide frame
            // gives 150.
            var maxX = width - MinResizeWidth;
            var maxY = height - MinResizeHeight;

            // A thumb centred on both axes is the move thumb: the frame is shifted by the screen
            // delta and its size stays the same.
            if ((resizerHorizontalAlignment == HorizontalAlignment.Center || resizerHorizontalAlignment == HorizontalAlignment.Stretch)
                && (resizerVerticalAlignment == VerticalAlignment.Center || resizerVerticalAlignment == VerticalAlignment.Stretch))
            {
                offsetX += dragDeltaUntransformed.X;
                offsetY += dragDeltaUntransformed.Y;
            }
            else
            {
                // The left edge moves with the mouse and the right edge stays put.
                if (resizerHorizontalAlignment == HorizontalAlignment.Left)
                {
                    // Clamps inward motion: on a 200 wide frame a 180 drag becomes 150, leaving
                    // width 50. Outward drags are negative and are not limited.
                    if (dragDelta.X > maxX)
                    {
                        dragDelta.X = maxX;
                    }
                    // Moving the left edge right by 30 shrinks a 200 wide frame to 170.
                    width -= dragDelta.X;

                    // Keeps proportions: at ratio 2, width down 30 takes height down 15.
                    if (IsLockSize)
                    {
                        height -= dragDelta.X / _ratio;
                    }

                    // Shifts the origin along the frame's rotated x axis so the right edge stays
                    // where it was on screen.
                    offsetX += Math.Cos(angleR) * dragDelta.X;
                    offsetY += Math.Sin(angleR) * dragDelta.X;
                }
                else if (resizerHorizontalAlignment == HorizontalAlignment.Right)
                {
                    // Only shrinking can be clamped; dragging right on the right edge grows
                    // without limit.
                    if (dragDelta.X < 0 && -dragDelta.X > maxX)
                    {
                        dragDelta.X = -maxX;
                    }
                    width += dragDelta.X;

                    // At ratio 2, dragging the right edge out by 40 adds 20 to the height.
                    if (IsLockSize)
                    {
                        height += dragDelta.X / _ratio;
                    }
                }

                // The top edge follows the mouse and the bottom edge stays put; the width follows
                // through _ratio when locked.
                if (resizerVerticalAlignment == VerticalAlignment.Top)
                {
                    if (dragDelta.Y > maxY)
                    {
                        dragDelta.Y = maxY;
                    }
                    height -= dragDelta.Y;

                    if (IsLockSize)
                    {
                        width -= dragDelta.Y * _ratio;
                    }

                    // Shifts the origin along the frame's rotated y axis, which in screen space is
                    // (-sin, cos).
                    offsetX -= Math.Sin(angleR) * dragDelta.Y;
                    offsetY += Math.Cos(angleR) * dragDelta.Y;
                }
                else if (resizerVerticalAlignment == VerticalAlignment.Bottom)
                {
                    // Clamps shrinking from the bottom the same way as the right edge.
                    if (dragDelta.Y < 0 && -dragDelta.Y > maxY)
                    {
                        dragDelta.Y = -maxY;
                    }
                    height += dragDelta.Y;

                    if (IsLockSize)
                    {
                        width += dragDelta.Y * _ratio;
                    }
                }

                // The frame rotates about its own centre, so a new size moves that centre and with
                // it the rotated frame. Rotating the remembered corner about the new centre gives
                // that drift, which is taken off the offsets. If the size is unchanged, or Angle
                // is 0, leftpoint equals (0, _initialHeight) and nothing changes.
                var zeroTransform = Matrix.Identity;
                zeroTransform.RotateAt(Angle, width / 2, height / 2);
                var leftpoint = zeroTransform.Transform(_initialLeftPoint);
                offsetX += -leftpoint.X;
                offsetY += -leftpoint.Y + _initialHeight;
            }

            // With IsLockSize a large opposite-axis change can push a side below zero; the
            // absolute value keeps GridSize non-negative.
            width = Math.Abs(width);
            height = Math.Abs(height);
            GridSize = new Size(width, height);
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        #endregion

        #region tranform center point handle

        /// <summary>
        /// Refreshes the pivot when the mouse reaches the rotate thumb.
        /// </summary>
        private void OnRotateThumbMouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.GetPosition(Root);
            _centerPoint = CenterPoint.TranslatePoint(new Point(0, 0), Root);
        }

        /// <summary>
        /// Angle is the start angle plus the signed angle, in degrees, between the starting mouse
        /// vector and the current one, both measured from the pivot.
        /// </summary>
        private void OnRotateThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            var position = Mouse.GetPosition(this.Root);
            var vec = position - _centerPoint;
            var angleVec = Vector.AngleBetween(_originalVector, vec);
            // % keeps the sign of its left operand, so the sum lands in (-360, 360) before the
            // wrap below; 170 + 30 gives 200, which becomes -160.
            var targetAngle = (_initialAngle + angleVec) % 360;
            //Keep angle from -180 to 180.
            if (targetAngle > 180)
            {
                targetAngle -= 360;
            }
            else if (targetAngle < -180)
            {
                targetAngle += 360;
            }

            // Setting Angle also updates RotationCursorAngle through its callback.
            Angle = targetAngle;

            e.Handled = true;
        }

        /// <summary>
        /// Records the pivot, the starting mouse vector and the starting angle that every DragDelta
        /// step is measured against.
        /// </summary>
        private void OnRotateThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            _isChanging = true;
            var circlePos = Mouse.GetPosition(this.Root);
            _centerPoint = CenterPoint.TranslatePoint(new Point(0, 0), Root);
            // If the mouse starts on the pivot this vector is zero.
            _originalVector = circlePos - _centerPoint;
            _initialAngle = Angle;
        }

        /// <summary>
        /// Clears the start vector, ends the drag and rebuilds Transform from the rotated corners.
        /// </summary>
        private void OnRotateThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            _originalVector = new Vector();
            _isChanging = false;

            this.SetValue(TransformProperty, CalculateTransform());
        }

        #endregion

        /// <summary>
        /// Solves for the affine matrix that maps the unmoved image corners (0,0), (w,0) and (0,h)
        /// onto where the frame corner elements now sit in OriginalCanvas; three point pairs fix
        /// all six entries. ForegroundImage must be set, since its pixel sizes are read.
        /// </summary>
        private Matrix CalculateTransform()
        {
            Point P1 = new Point(0, 0);
            // Pixel size times preview scale gives texture-space corners; with a 500x250 texture,
            // P2 is (500,0) and P3 is (0,250).
            Point P2 = new Point(ForegroundImage.PixelWidth * _previewScaleX, 0);
            Point P3 = new Point(0, ForegroundImage.PixelHeight * _previewScaleY);

            // Read after layout has placed the frame corners, so the result reflects the frame as
            // drawn.
            var P1Moved = LeftTopCorner.TranslatePoint(new Point(0, 0), OriginalCanvas);
            var P2Moved = RightTopCorner.TranslatePoint(new Point(0, 0), OriginalCanvas);
            var P3Moved = LeftBottomCorner.TranslatePoint(new Point(0, 0), OriginalCanvas);

            var transform = Matrix.Identity;

            // Because P1 is the origin, this reduces to w*h; a zero texture width or height makes
            // it zero and the entries infinite or NaN.
            var divisor = (P1.X - P2.X) * (P1.Y - P3.Y) - (P1.Y - P2.Y) * (P1.X - P3.X);

            // With P1 at the origin and P2 on the x axis, M11 reduces to (P2Moved.X - P1Moved.X) /
            // w; unmoved corners give 1.
            transform.M11 = ((P1Moved.X - P2Moved.X) * (P1.Y - P3.Y) - (P1Moved.X - P3Moved.X) * (P1.Y - P2.Y)) / divisor;

            transform.M21 = ((P1.X - P2.X) * (P1Moved.X - P3Moved.X) - (P1Moved.X - P2Moved.X) * (P1.X - P3.X)) / divisor;

            transform.M12 = ((P1Moved.Y - P2Moved.Y) * (P1.Y - P3.Y) - (P1Moved.Y - P3Moved.Y) * (P1.Y - P2.Y)) / divisor;

            transform.M22 = ((P1.X - P2.X) * (P1Moved.Y - P3Moved.Y) - (P1.X - P3.X) * (P1Moved.Y - P2Moved.Y)) / divisor;

            // Since P1 is (0,0), the translation is just the new top-left corner.
            transform.OffsetX = P1Moved.X - transform.M11 * P1.X - transform.M21 * P1.Y;

            transform.OffsetY = P1Moved.Y - transform.M12 * P1.X - transform.M22 * P1.Y;

            return transform;
        }
    }
}
