namespace Common.UserControls.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Common.Cursors.Helpers;
    using Common.UserControls.Consts;

    /// <summary>
    /// Interaction logic for GradientTool.xaml.
    /// </summary>
    public partial class GradientTool
    {
        #region Dependency properties

        /// <summary>
        /// The radial switch that indicates the state of the control.
        /// </summary>
        public static readonly DependencyProperty IsRadialProperty =
            DependencyProperty.Register(
                nameof(IsRadial),
                typeof(bool),
                typeof(GradientTool),
                new PropertyMetadata(
                    false, // default value
                    IsRadialPropertyChangedCallback));

        /// <summary>
        /// Whether control is already initialized or not.
        /// </summary>
        public static readonly DependencyProperty IsControlInitializedProperty = DependencyProperty.Register(
            nameof(IsControlInitialized),
            typeof(bool),
            typeof(GradientTool),
            new PropertyMetadata(
                false, // default value
                IsControlInitializedPropertyChangedCallback));

        /// <summary>
        /// Whether the control's position is initialized or not.
        /// </summary>
        public static readonly DependencyProperty IsPositionInitializedProperty = DependencyProperty.Register(
            nameof(IsPositionInitialized),
            typeof(bool),
            typeof(GradientTool),
            new PropertyMetadata(
                false, // default value
                IsPositionInitializedPropertyChangedCallback));

        /// <summary>
        /// The current absolute location of the center of the control observed on the screen.
        /// </summary>
        public static readonly DependencyProperty CenterPointProperty =
            DependencyProperty.Register(nameof(CenterPoint), typeof(Point), typeof(GradientTool), new PropertyMetadata());

        /// <summary>
        /// Gets or sets the angle radians.
        /// </summary>
        public static readonly DependencyProperty AngleRadiansProperty =
            DependencyProperty.Register(
                nameof(AngleRadians),
                typeof(double),
                typeof(GradientTool),
                new PropertyMetadata(0.0));

        /// <summary>
        /// Gets or sets the blend.
        /// </summary>
        public static readonly DependencyProperty BlendProperty =
            DependencyProperty.Register(nameof(Blend), typeof(double), typeof(GradientTool), new PropertyMetadata());

        /// <summary>
        /// Gets or sets the size of the inner control size.
        /// </summary>
        /// <value>
        /// The size of the inner control size.
        /// </value>
        public static readonly DependencyProperty InnerControlSizeProperty = DependencyProperty.Register(
            nameof(InnerControlSize),
            typeof(Size),
            typeof(GradientTool),
            new PropertyMetadata(new Size()));

        /// <summary>
        /// Gets or sets the size of the outer control size.
        /// </summary>
        /// <value>
        /// The size of the outer control size.
        /// </value>
        public static readonly DependencyProperty OuterControlSizeProperty = DependencyProperty.Register(
            nameof(OuterControlSize),
            typeof(Size),
            typeof(GradientTool),
            new PropertyMetadata(new Size()));

        /// <summary>
        /// Gets or sets the size of the screen image size.
        /// </summary>
        /// <value>
        /// The size of the screen image size.
        /// </value>
        public static readonly DependencyProperty ScreenImageSizeProperty = DependencyProperty.Register(
            nameof(ScreenImageSize),
            typeof(Size),
            typeof(GradientTool),
            new PropertyMetadata(new Size()));

        /// <summary>
        /// Gets or sets if you must be executed when the gradient is changed.
        /// </summary>
        /// <value>
        /// Command that must be executed when the gradient is changed.
        /// </value>
        public static DependencyProperty GradientChangedCommandProperty = DependencyProperty.Register(
            nameof(GradientChangedCommand),
            typeof(ICommand),
            typeof(GradientTool),
            new PropertyMetadata());

        /// <summary>
        /// Cursor angle property for continuous rotation.
        /// </summary>
        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register(
            nameof(Angle),
            typeof(double),
            typeof(GradientTool),
            new PropertyMetadata(0.0));

        /// <summary>
        /// Angle for rotation cursor.
        /// </summary>
        public static readonly DependencyProperty RotationCursorAngleProperty = DependencyProperty.Register(
            nameof(RotationCursorAngle),
            typeof(double),
            typeof(GradientTool),
            new PropertyMetadata(0.0));

        /// <summary>
        /// Thumb's diameter.
        /// </summary>
        public static readonly DependencyProperty MoveThumbDiameterProperty = DependencyProperty.Register(
            nameof(MoveThumbDiameter),
            typeof(int),
            typeof(GradientTool),
            new PropertyMetadata(20));

        /// <summary>
        /// Thumb's thickness of gradient tool thumb.
        /// </summary>
        public static readonly DependencyProperty MoveThumbStrokeThicknessProperty = DependencyProperty.Register(
            nameof(MoveThumbStrokeThickness),
            typeof(int),
            typeof(GradientTool),
            new PropertyMetadata(3));

        #endregion Dependency properties

        private double _controlOuterToInnerRatio;

        private Point _centerAbslouteLocation;

        private double _initAngle;

        private Point _renderTransformOrigin;

        // absolute initial start point
        private Point _centerTransformPoint;

        private Point _startPoint;

        private Vector _startVector;

        private RotateTransform _rotateTransform;

        private bool _isInverted;

        private bool _isPreviewUpdateNeeded;

        private DispatcherTimer _previewUpdateTimer;

        private double _aspectRatio;

        private bool _isResized;

        /// <summary>
        /// An accessor of Control's top.
        /// </summary>
        /// <value>
        /// An accessor of control's top.
        /// </value>
        private double _controlTop
        {
            get { return Canvas.GetTop(control); }
        }

        /// <summary>
        /// An accessor of Control's Left.
        /// </summary>
        /// <value>
        /// An accessor of control's left.
        /// </value>
        private double _controlLeft
        {
            get { return Canvas.GetLeft(control); }
        }

        /// <summary>
        /// An accessor of Control's actual height.
        /// </summary>
        /// <value>
        /// An accessor of control's actual height.
        /// </value>
        private double _controlActualHeight
        {
            get { return control.ActualHeight; }
        }

        /// <summary>
        /// An accessor of Control's actual width.
        /// </summary>
        /// <value>
        /// An accessor of control's actual width.
        /// </value>
        private double _controlActualWidth
        {
            get { return control.ActualWidth; }
        }

        /// <summary>
        /// An accessor of Control's height.
        /// </summary>
        /// <value>
        /// An accessor of control's height.
        /// </value>
        private double _controlHeight
        {
            get { return control.Height; }
        }

        /// <summary>
        /// An accessor of Control's width.
        /// </summary>
        /// <value>
        /// An accessor of control's width.
        /// </value>
        private double _controlWidth
        {
            get { return control.Width; }
        }

        /// <summary>
        /// An accessor of Control's minimum height.
        /// </summary>
        /// <value>
        /// An accessor of control's minimum height.
        /// </value>
        private double _controlMinHeight
        {
            get { return control.MinHeight; }
        }

        /// <summary>
        /// An accessor of Control's minimum width.
        /// </summary>
        /// <value>
        /// An accessor of control's minimum width.
        /// </value>
        private double _controlMinWidth
        {
            get { return control.MinWidth; }
        }

        #region Public properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is radial.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is radial; otherwise, <c>false</c>.
        /// </value>
        public bool IsRadial
        {
            get { return (bool)GetValue(IsRadialProperty); }
            set { SetValue(IsRadialProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [control initialized].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [control initialized]; otherwise, <c>false</c>.
        /// </value>
        public bool IsControlInitialized
        {
            get { return (bool)GetValue(IsControlInitializedProperty); }
            set { SetValue(IsControlInitializedProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [position initialized].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [position initialized]; otherwise, <c>false</c>.
        /// </value>
        public bool IsPositionInitialized
        {
            get { return (bool)GetValue(IsPositionInitializedProperty); }
            set { SetValue(IsPositionInitializedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the center point.
        /// </summary>
        /// <value>
        /// The center point.
        /// </value>
        public Point CenterPoint
        {
            get { return (Point)GetValue(CenterPointProperty); }
            set { SetValue(CenterPointProperty, value); }
        }

        /// <summary>
        /// Gets or sets the angle radians.
        /// </summary>
        /// <value>
        /// The angle radians.
        /// </value>
        public double AngleRadians
        {
            get { return (double)GetValue(AngleRadiansProperty); }
            set { SetValue(AngleRadiansProperty, value); }
        }

        /// <summary>
        /// Gets or sets the blend.
        /// </summary>
        /// <value>
        /// The blend.
        /// </value>
        public double Blend
        {
            get { return (double)GetValue(BlendProperty); }
            set { SetValue(BlendProperty, value); }
        }

        /// <summary>
        /// Gets or sets the size of the inner control.
        /// </summary>
        /// <value>
        /// The size of the inner control.
        /// </value>
        /// <item>
        /// The size of the inner control that is observed on screen.
        /// </item>
        /// <item>
        /// It tracks the continuous changes of screen size or the control size.
        /// </item>
        public Size InnerControlSize
        {
            get { return (Size)GetValue(InnerControlSizeProperty); }
            set { SetValue(InnerControlSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the size of the outer control.
        /// </summary>
        /// <value>
        /// The size of the outer control.
        /// </value>
        /// <item>
        /// The size of the outer control that is observed on screen.
        /// </item>
        /// <item>
        /// It tracks the continuous changes of screen size or the control size.
        /// </item>
        public Size OuterControlSize
        {
            get { return (Size)GetValue(OuterControlSizeProperty); }
            set { SetValue(OuterControlSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the size of the screen image size.
        /// </summary>
        /// <value>
        /// The size of the screen image size.
        /// </value>
        /// <item>
        /// The size of the screen image size that is observed on screen.
        /// </item>
        /// <item>
        /// It tracks of the current size of screen change
        /// </item>
        public Size ScreenImageSize
        {
            get { return (Size)GetValue(ScreenImageSizeProperty); }
            set { SetValue(ScreenImageSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets if you must be executed when the gradient is changed.
        /// </summary>
        /// <value>Command that must be executed when the gradient is changed.</value>
        public ICommand GradientChangedCommand
        {
            get { return (ICommand)GetValue(GradientChangedCommandProperty); }
            set { SetValue(GradientChangedCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the angle for continuous rotation.
        /// </summary>
        /// <value>
        /// A double angle for continuous rotation.
        /// </value>
        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the angle for rotation cursor.
        /// </summary>
        /// <value>
        /// A double angle for rotation cursor.
        /// </value>
        public double RotationCursorAngle
        {
            get { return (double)GetValue(RotationCursorAngleProperty); }
            set { SetValue(RotationCursorAngleProperty, value); }
        }

        /// <summary>
        /// Gets or sets thumb's diameter.
        /// </summary>
        /// <value>
        /// A thumb's diameter.
        /// </value>
        public int MoveThumbDiameter
        {
            get { return (int)GetValue(MoveThumbDiameterProperty); }
            set { SetValue(MoveThumbDiameterProperty, value); }
        }

        /// <summary>
        /// Gets or sets thumb's stroke thickness.
        /// </summary>
        /// <value>
        /// A thumb's stroke thickness.
        /// </value>
        public int MoveThumbStrokeThickness
        {
            get { return (int)GetValue(MoveThumbStrokeThicknessProperty); }
            set { SetValue(MoveThumbStrokeThicknessProperty, value); }
        }
        #endregion Public properties

        /// <summary>
        /// Initializes a new instance of the <see cref="GradientTool"/> class.
        /// </summary>
        public GradientTool()
        {
            this.InitializeComponent();
            this.SizeChanged += this.OnSizeChanged;
            this.Loaded += this.OnLoaded;
        }

        #region Methods
        private static void IsRadialPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as GradientTool)?.InitControl();
        }

        private static void IsControlInitializedPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var gradientToolControl = sender as GradientTool;
            if (gradientToolControl is null)
            {
                return;
            }

            // While the gradient is being created, rotation pivots on the top centre, which sits
            // at the drag start point, so the band grows from there toward the cursor. Once it is
            // created, rotation and resize pivot on the centre instead.
            var origin = gradientToolControl.IsControlInitialized
                ? new Point(0.5, 0.5)
                : new Point(0.5, 0);
            gradientToolControl.SetRenderTransformOrigin(origin);

            // Clearing this flag runs InitControl through its own callback, which resets size,
            // angle and centre for a new creation drag.
            if (!gradientToolControl.IsControlInitialized)
            {
                gradientToolControl.IsPositionInitialized = false;
            }
        }

        private static void IsPositionInitializedPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
             (sender as GradientTool)?.InitControl();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var gradientToolControl = sender as GradientTool;
            if (gradientToolControl is null)
            {
                return;
            }

            // Every load starts over with no placed gradient, so the user has to drag a new one.
            gradientToolControl._isResized = false;
            gradientToolControl.IsControlInitialized = false;
            gradientToolControl.IsPositionInitialized = false;
            gradientToolControl.InitControl();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // On the first layout there is no earlier size to scale from, and the ratios below
            // would divide by zero.
            if (e.PreviousSize == default(Size))
            {
                return;
            }

            // The shape keeps the same share of the area when the area resizes. Example: 800 to
            // 400 wide halves the control width. For linear bands, InitCenterLocation then resets
            // the width to twice the diagonal.
            this.SetWidth(this._controlActualWidth * (this.ActualWidth / e.PreviousSize.Width));
            this.SetHeight(this._controlActualHeight * (this.ActualHeight / e.PreviousSize.Height));

            this.InitCenterLocation();
        }

        private void InitialThumbOnDragStarted(object sender, DragStartedEventArgs e)
        {
            this._isResized = false;
            this._startPoint = Mouse.GetPosition(this.canvas);
            this.SetCenterLocationByAbsolute(this._startPoint);
            this.SetAbslouteLocationByCenterLocation();
            this.IsPositionInitialized = true;
            // The first delta is handled separately so the start vector is taken only after the
            // control has been placed on the start point and made visible.
            this.initialThumb.DragDelta += this.InitialThumbOnDragDeltaFirst;
        }

        private void InitialThumbOnDragDeltaFirst(object sender, DragDeltaEventArgs e)
        {
            e.Handled = true;
            // The handler swaps itself out, so every later delta in this drag goes to the
            // resize/rotate handler.
            this.initialThumb.DragDelta -= this.InitialThumbOnDragDeltaFirst;
            this.initialThumb.DragDelta += this.InitialThumbOnDragDelta;
            this.RotateDragStarted(true);
        }

        private void InitialThumbOnDragDelta(object sender, DragDeltaEventArgs e)
        {
            this._isResized = true;
            this.ResizeInitial();
            if (!this.IsRadial)
            {
                this.Rotate();
            }

            e.Handled = true;
            this.ExecuteGradientChanged(true);
        }

        private void InitialThumbOnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // A click without movement cancels creation: clearing the flag hides the handles and
            // resets through InitControl.
            if (!this._isResized)
            {
                this.IsPositionInitialized = false;
                return;
            }

            // The minimum size is enforced once at the end, before the control is re-centred and
            // the pivot switches to the centre.
            var controlInHeight = Math.Max(this._controlHeight, this._controlMinHeight);
            this.SetHeight(controlInHeight);
            if (this.IsRadial)
            {
                var controlInWidth = Math.Max(this._controlWidth, this._controlMinWidth);
                this.SetWidth(controlInWidth);
            }

            this.SetAbslouteLocationByCenterLocation();
            // This must follow the re-centring, because its callback moves the rotation origin to
            // the centre of the now-placed control.
            this.IsControlInitialized = true;
            this.ExecuteGradientChanged(false);
        }

        private void MoveThumbOnDragStarted(object sender, DragStartedEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                this.SetHandClosedCursorForResizeThumb(fe, true);
            }
        }

        private void MoveThumbOnDragDelta(object sender, DragDeltaEventArgs e)
        {
            var dragDelta = new Point(e.HorizontalChange, e.VerticalChange);
            this.Move(dragDelta);
            this.ExecuteGradientChanged(true);
        }

        private void ResizeThumbOnDragStarted(object sender, DragStartedEventArgs e)
        {
            if (!this.IsRadial && sender is FrameworkElement fe)
            {
                this.SetHandClosedCursorForResizeThumb(fe, true);
            }

            // This captures the current origin and angle before the resize maths uses them.
            this.InitTransform();
        }

        private void ResizeThumbOnDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (!(sender is FrameworkElement fe))
            {
                return;
            }

            var dragDelta = new Point(e.HorizontalChange, e.VerticalChange);
            bool isInner;
            // Outer thumbs carry a False tag, and thumbs with no bool tag are treated as inner.
            if (!(fe.Tag is bool) || (bool)fe.Tag)
            {
                isInner = true;
            }
            else
            {
                isInner = false;
            }

            this.Resize(dragDelta, fe.HorizontalAlignment, fe.VerticalAlignment, isInner);
            e.Handled = true;
            this.ExecuteGradientChanged(true);
        }

        private void ResizeThumbOnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (!this.IsRadial && sender is FrameworkElement fe)
            {
                this.SetHandClosedCursorForResizeThumb(fe, false);
            }

            this.ExecuteGradientChanged(false);
        }

        private void RotateThumbOnDragStarted(object sender, DragStartedEventArgs e)
        {
            this.RotateDragStarted();
        }

        private void RotateThumbOnDragDelta(object sender, DragDeltaEventArgs e)
        {
            this.Rotate();
            this.ExecuteGradientChanged(true);
        }

        private void MoveThumbOnMouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                this.SetHandClosedCursorForResizeThumb(fe, false);
            }
        }

        private void ResizeThumbOnMouseEnter(object sender, MouseEventArgs e)
        {
            if (!this.IsRadial && sender is FrameworkElement fe)
            {
                this.SetHandClosedCursorForResizeThumb(fe, false);
            }
        }

        private void ThumbOnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                this.SetHandClosedCursorForResizeThumb(fe, false);
            }

            this.ExecuteGradientChanged(false);
        }

        private void Move(Point dragDelta)
        {
            this.InitTransform();

            // trasnsfrom real drag delta to current screen coordinate system
            dragDelta = this._rotateTransform.Transform(dragDelta);

            // set real current location
            var xCenter = this._centerAbslouteLocation.X + dragDelta.X;
            var yCenter = this._centerAbslouteLocation.Y + dragDelta.Y;
            this.SetCenterLocationByAbsolute(new Point(xCenter, yCenter));
            this.SetAbslouteLocationByCenterLocation();
        }

        private void ResizeInitial()
        {
            // get resize point
            var resizePoint = Mouse.GetPosition(this.canvas);

            // get initial vector
            var startVector = Point.Subtract(resizePoint, this._startPoint);

            // get radius
            var radius = Math.Max(startVector.Length, this._controlMinHeight);
            // For radial shapes the drag distance is the radius, so the diameter is twice it.
            // Example: a 30 px drag gives a 60×60 circle centred on the start point.
            radius = this.IsRadial ? 2 * radius : radius;
            this.SetHeight(radius);

            if (this.IsRadial)
            {
                this.SetWidth(radius);
                this.SetAbslouteLocationByCenterLocation();
                return;
            }

            // set center location
            var centerPoint = this.GetMiddlePoint(this._startPoint, resizePoint);
            this.SetCenterLocationByAbsolute(centerPoint);
        }

        private void Resize(Point dragDelta, HorizontalAlignment resizerHorizontalAlignment, VerticalAlignment resizerVerticalAlignment, bool isInner = true)
        {
            // handle corner resizers
            if (this.IsCorner(resizerHorizontalAlignment, resizerVerticalAlignment))
            {
                this.ResizeCorner(isInner);
                return;
            }

            // Side thumbs have one centred alignment, so only one of these two calls acts on them.
            this.ResizeVertical(dragDelta, resizerVerticalAlignment, isInner);
            this.ResizeHorizontal(dragDelta, resizerHorizontalAlignment, isInner);
        }

        private void ResizeCorner(bool isInner)
        {
            // get resize point
            var resizePoint = this._rotateTransform.Inverse.Transform(Mouse.GetPosition(this.canvas));
            var transCenter = this._rotateTransform.Inverse.Transform(this._centerAbslouteLocation);

            // calculate the height by current resize point and size ratio
            var radiusY = this.GetEllipseHeight(transCenter, resizePoint, this._aspectRatio);

            // update circle with minimal constraints
            var circleInHeight = isInner ? radiusY : radiusY / this._controlOuterToInnerRatio;

            // stop resizing after width and height is less than minimum value
            if ((!isInner && radiusY > this._controlHeight + 12) || (isInner && circleInHeight >= this._controlMinHeight + 12))
            {
                this.SetHeightByDragCorner(circleInHeight, isInner);
                this.SetAbslouteLocationByCenterLocation();
            }
        }

        private void ResizeVertical(Point dragDelta, VerticalAlignment resizerVerticalAlignment, bool isInner = true)
        {
            if (resizerVerticalAlignment != VerticalAlignment.Bottom && resizerVerticalAlignment != VerticalAlignment.Top)
            {
                return;
            }

            // For radial, AngleRadians holds 90 degrees minus the rotation, so subtracting it from
            // 90 degrees gives back the rotation itself.
            var angle = this.IsRadial ? this.DegreesToRadians(90) - this.AngleRadians : this.AngleRadians;
            var resizeRatio = this.IsRadial ? (isInner ? 2 : 2 / this._controlOuterToInnerRatio) : 1;
            var coeff = resizerVerticalAlignment == VerticalAlignment.Bottom ? -1.0d : 1.0d;
            // A positive offset shrinks the control, and it is capped at the current height minus
            // the minimum, while growth is not capped here. Radial resizes are doubled because the
            // circle grows on both sides of a fixed centre. Outer thumbs are divided by the ratio
            // because they move the larger outer edge. Example: linear height 100, top thumb
            // dragged 10 down, offset 10 and height 90. Dragged 200 down, offset is capped at 80
            // and height becomes 20.
            var offset = resizeRatio * Math.Min(coeff * dragDelta.Y, this._controlActualHeight - this._controlMinHeight);
            if (!this.IsRadial)
            {
                // change position
                var newY = this._controlTop + (this._renderTransformOrigin.Y * offset * (1 - Math.Cos(-angle)));
                var newC = this._controlLeft - (this._renderTransformOrigin.Y * offset * Math.Sin(-angle));

                if (resizerVerticalAlignment == VerticalAlignment.Top)
                {
                    newY += offset * Math.Cos(-angle);
                    newC += offset * Math.Sin(-angle);
                }

                this.SetLocation(newC, newY);
            }

            // change angle if height becomes negative
            if (this._controlHeight - (coeff * dragDelta.Y * resizeRatio) < 0.0d)
            {
                this._isInverted = !this._isInverted;
                // When a single step would push the dragged edge past the opposite one, the
                // gradient direction is flipped by 180 degrees. The height itself is still clamped
                // to the minimum below.
                this.SetAngle((this._rotateTransform.Angle + 180) % 360);
            }

            var realCircleInHeight = Math.Max(this._controlHeight - offset, this._controlMinHeight);
            this.SetHeight(realCircleInHeight);
            if (this.IsRadial)
            {
                this.SetAbslouteLocationByCenterLocation();
                return;
            }

            // For linear bands the centre is taken from the moved box, so CenterPoint follows the
            // resize. Radial shapes keep their centre and are re-centred around it.
            this.SetCenterLocationByAbsoluteLocation();
        }

        private void ResizeHorizontal(Point dragDelta, HorizontalAlignment resizerHorizontalAlignment, bool isInner = true)
        {
            switch (resizerHorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                case HorizontalAlignment.Right:
                    var angle = this.IsRadial ? this.DegreesToRadians(90) - this.AngleRadians : this.AngleRadians;
                    var resizeRatio = this.IsRadial ? (isInner ? 2 : 2 / this._controlOuterToInnerRatio) : 1;
                    var coeff = resizerHorizontalAlignment == HorizontalAlignment.Right ? -1.0d : 1.0d;
                    var dragDistance = resizeRatio * Math.Min(coeff * dragDelta.X, this._controlActualWidth - this._controlMinWidth);

                    if (!this.IsRadial)
                    {
                        // calculate the offset
                        var offsetY = this._controlTop - (this._renderTransformOrigin.X * dragDistance * Math.Sin(angle));
                        var offsetX = this._controlLeft + (this._renderTransformOrigin.X * dragDistance * (1 - Math.Cos(angle)));

                        if (resizerHorizontalAlignment == HorizontalAlignment.Left)
                        {
                            offsetY += dragDistance * Math.Sin(angle);
                            offsetX += dragDistance * Math.Cos(angle);
                        }

                        this.SetLocation(offsetX, offsetY);
                    }

                    // change angle if width becomes negative
                    if (this._controlWidth - (coeff * dragDelta.X * resizeRatio) < 0.0d)
                    {
                        this._isInverted = !this._isInverted;
                        // Same flip as in ResizeVertical, for a width that would go negative.
                        this.SetAngle((this._rotateTransform.Angle + 180) % 360);
                    }

                    // offset and range depending arrow's direction
                    var realCircleInWidth = Math.Max(this._controlWidth - dragDistance, this._controlMinWidth);
                    this.SetWidth(realCircleInWidth);
                    if (this.IsRadial)
                    {
                        this.SetAbslouteLocationByCenterLocation();
                    }
                    else
                    {
                        this.SetCenterLocationByAbsoluteLocation();
                    }

                    break;
            }
        }

        private void Rotate()
        {
            // get resize point
            var point = Mouse.GetPosition(this.canvas);

            // get initial vector
            var dragVector = Point.Subtract(point, this._centerTransformPoint);

            // calculate change of angle
            var angleBetweenPoints = Vector.AngleBetween(this._startVector, dragVector);

            // apply the change to angle
            var currentAngle = this._initAngle + Math.Round(angleBetweenPoints, 0);

            // set control angle
            this.SetAngle(currentAngle);
        }

        private void InitControl()
        {
            // Removing the delta handler means the next creation drag starts again from the
            // first-delta handler. This runs before the early return, so the removal always
            // happens.
            this.initialThumb.DragDelta -= this.InitialThumbOnDragDelta;
            // Once a position is placed, this returns early, so changing IsRadial after that does
            // not reset the shape.
            if (this.IsPositionInitialized)
            {
                return;
            }

            this.InitTimer();

            this._isInverted = false;
            // Outer sizes always follow inner size times this ratio until an outer corner drag
            // rewrites it. Resetting it here also undoes any such drag for the next gradient.
            this._controlOuterToInnerRatio = 2.3; // 1 + 90.0 / (90 - 20) ~ 2.3

            // width setup for radial gradient
            if (this.IsRadial)
            {
                this.SetWidth(this._controlMinWidth);
            }

            this.InitializeLinearControlWidth();

            this.SetHeight(this._controlMinHeight);

            this.CenterPoint = new Point(0.5, 0.5);

            this.InitCenterLocation();

            this.SetRenderTransformOrigin(new Point(0.5, 0.0));

            // Dropping the transform makes InitTransform create a fresh one at 0 degrees, which
            // resets the angle for a new gradient.
            this._rotateTransform = null;
            this.InitTransform();

            this.UpdateAngleRadians();
        }

        private void InitTimer()
        {
            // The old timer is stopped before it is replaced, so a tick from a previous setup
            // cannot send a preview after re-initialisation.
            if (this._previewUpdateTimer != null)
            {
                this._previewUpdateTimer.Stop();
                this._previewUpdateTimer = null;
            }

            // The tick sends at most one preview and then stops the timer, and the next preview
            // request starts it again. A tick with no pending change only stops it.
            this._previewUpdateTimer = new DispatcherTimer(
                                                        UITimingConsts.GradientToolPreviewUpdate,
                                                        DispatcherPriority.Normal,
                                                        (s, e) => { this.PreviewGradient(); },
                                                        this.Dispatcher);
        }

        private void InitCenterLocation()
        {
            this.InitializeLinearControlWidth();

            this.SetCenterLocationByRelative(this.CenterPoint);
            this.SetAbslouteLocationByCenterLocation();
        }

        private void InitializeLinearControlWidth()
        {
            // A linear band twice the diagonal wide reaches every corner, at any angle, from any
            // centre inside the area, because no corner is further than one diagonal from the
            // centre.
            var hypotenuse = this.GetHypotenuse(this.ActualWidth, this.ActualHeight);
            if (!this.IsRadial)
            {
                this.SetWidth(hypotenuse * 2);
            }

            this.SetMaxHeight(hypotenuse * 2);
        }

        private void RotateDragStarted(bool isInitial = false)
        {
            // absolute center point
            this._centerTransformPoint = control.TranslatePoint(
                new Point(this._controlWidth * this._renderTransformOrigin.X, this._controlHeight * this._renderTransformOrigin.Y),
                this.canvas);

            // apply transform to point
            var point = isInitial ? this._startPoint : this._centerTransformPoint;

            // point move to the north to create vector
            var cursor = isInitial ? new Point(this._startPoint.X, this._startPoint.Y + 1) : Mouse.GetPosition(this.canvas);

            // initial vector
            this._startVector = Point.Subtract(cursor, point);

            this.InitTransform();
        }

        private void InitTransform()
        {
            this._renderTransformOrigin = control.RenderTransformOrigin;

            // init transform
            this._rotateTransform = this._rotateTransform ?? this.GetRotateTransform();

            // save the initial angle
            this._initAngle = this._rotateTransform.Angle;
        }

        private RotateTransform GetRotateTransform()
        {
            // create new with given center reference point
            if (this._rotateTransform == null)
            {
                // One RotateTransform is shared by the control, the move thumb and the outer
                // ellipse, so setting its Angle rotates all three together.
                this._rotateTransform = new RotateTransform(0d);

                control.RenderTransform = this._rotateTransform;
                this.moveThumb.RenderTransform = this._rotateTransform;
                this.controlOuter.RenderTransform = this._rotateTransform;
            }

            return this._rotateTransform;
        }

        private void SetCenterLocationByAbsolute(Point absoluteCenterLocation)
        {
            // The centre is clamped to the area, so CenterPoint always stays within 0..1. Example:
            // (200, 150) on a 400×300 area gives (0.5, 0.5).
            var xCorrectCenter = absoluteCenterLocation.X < 0 ? 0 : absoluteCenterLocation.X > this.ActualWidth ? this.ActualWidth : absoluteCenterLocation.X;
            var yCorrectCenter = absoluteCenterLocation.Y < 0 ? 0 : absoluteCenterLocation.Y > this.ActualHeight ? this.ActualHeight : absoluteCenterLocation.Y;

            this.SetCenterAbslouteLocation(xCorrectCenter, yCorrectCenter);
            this.CenterPoint = new Point(this._centerAbslouteLocation.X / this.ActualWidth, this._centerAbslouteLocation.Y / this.ActualHeight);
        }

        private void SetCenterAbslouteLocation(double x, double y)
        {
            this._centerAbslouteLocation = new Point(x, y);
            this.CenterElement(this.moveThumb, this._centerAbslouteLocation);
            this.CenterElement(this.controlOuter, this._centerAbslouteLocation);
        }

        private void SetCenterLocationByRelative(Point relativeCenterLocation)
        {
            // Relative values outside 0..1 are clamped before being turned into pixels.
            var xRelativeCenter = relativeCenterLocation.X < 0 ? 0 : relativeCenterLocation.X > 1 ? 1 : relativeCenterLocation.X;
            var yRelativeCenter = relativeCenterLocation.Y < 0 ? 0 : relativeCenterLocation.Y > 1 ? 1 : relativeCenterLocation.Y;
            this.CenterPoint = new Point(xRelativeCenter, yRelativeCenter);
            this.SetCenterAbslouteLocation(this.CenterPoint.X * this.ActualWidth, this.CenterPoint.Y * this.ActualHeight);
        }

        private void SetCenterLocationByAbsoluteLocation()
        {
            // This is the centre of the unrotated box. It matches the on-screen centre only while
            // rotation pivots on the centre.
            var center = new Point(this._controlLeft + (this._controlWidth / 2), this._controlTop + (this._controlHeight / 2));
            this.SetCenterLocationByAbsolute(center);
        }

        private void SetAbslouteLocationByCenterLocation()
        {
            this.CenterElement(control, this._centerAbslouteLocation);
            this.CenterElement(this.controlOuter, this._centerAbslouteLocation);
        }

        private void SetLocation(double x, double y)
        {
            Canvas.SetLeft(control, x);
            Canvas.SetTop(control, y);
        }

        private void SetHandClosedCursorForResizeThumb(FrameworkElement fe, bool isMouseDown)
        {
            var cursorHelper = CursorHelper.Instance;
            fe.Cursor = isMouseDown ? cursorHelper.HandClosed : cursorHelper.HandOpen;
        }

        private void CenterElement(FrameworkElement element, Point center)
        {
            Canvas.SetTop(element, center.Y - (element.Height / 2));
            Canvas.SetLeft(element, center.X - (element.Width / 2));
        }

        private void SetMaxHeight(double maxHeight)
        {
            control.MaxHeight = maxHeight;
        }

        private void SetHeight(double heightInner)
        {
            control.Height = heightInner;
            // Blend is half the inner height as a share of the area height. Example: height 100 on
            // a 500 px tall area gives 0.1.
            this.Blend = (control.Height / 2) / this.ActualHeight;
            this.controlOuter.Height = heightInner * this._controlOuterToInnerRatio;
            // This is refreshed on every size change so corner drags keep the current width to
            // height proportion.
            this._aspectRatio = control.Width / control.Height;
            this.InnerControlSize = control.RenderSize;
            this.OuterControlSize = this.controlOuter.RenderSize;
            this.ScreenImageSize = this.RenderSize;
        }

        private void SetWidth(double widthInner)
        {
            control.Width = widthInner;
            this.controlOuter.Width = widthInner * this._controlOuterToInnerRatio;
            this._aspectRatio = control.Width / control.Height;
            this.InnerControlSize = control.RenderSize;
            this.OuterControlSize = this.controlOuter.RenderSize;
            this.ScreenImageSize = this.RenderSize;
        }

        private void SetHeightByDragCorner(double heightInner, bool isInner = true)
        {
            if (isInner)
            {
                control.Height = heightInner;
                this.Blend = (control.Height / 2) / this.ActualHeight;
                control.Width = control.Height * this._aspectRatio;
                this.controlOuter.Height = heightInner * this._controlOuterToInnerRatio;
                this.controlOuter.Width = this.controlOuter.Height * this._aspectRatio;
            }
            else
            {
                this.controlOuter.Height = heightInner * this._controlOuterToInnerRatio;
                this.controlOuter.Width = this.controlOuter.Height * this._aspectRatio;
                // An outer corner drag changes the outer-to-inner ratio itself, so later SetHeight
                // and SetWidth calls keep the outer ellipse at the proportion the user chose.
                this._controlOuterToInnerRatio = this.controlOuter.Height / control.Height;
            }

            this.InnerControlSize = control.RenderSize;
            this.OuterControlSize = this.controlOuter.RenderSize;
            this.ScreenImageSize = this.RenderSize;
        }

        private void SetAngle(double angle)
        {
            // The cursor angle always mirrors the transform angle.
            this.RotationCursorAngle = this._rotateTransform.Angle = angle;
            this.UpdateAngleRadians();
            control.InvalidateMeasure();
        }

        private void SetRenderTransformOrigin(Point point)
        {
            this._renderTransformOrigin = point;
            control.RenderTransformOrigin = point;
            this.controlOuter.RenderTransformOrigin = point;
        }

        private double GetHypotenuse(double cathetus1, double cathetus2)
        {
            return Math.Sqrt((cathetus1 * cathetus1) + (cathetus2 * cathetus2));
        }

        private double DegreesToRadians(double degrees)
        {
            return (degrees * Math.PI) / 180.0d;
        }

        private Point GetMiddlePoint(Point beginPoint, Point endPoint)
        {
            return new Point((endPoint.X + beginPoint.X) / 2, (endPoint.Y + beginPoint.Y) / 2);
        }

        private double GetEllipseHeight(Point center, Point current, double aspectRatio)
        {
            // The result is the full height of an ellipse with width/height ratio aspectRatio that
            // passes through current, centred on center. Example: aspect 2, current 40 px right of
            // center and level with it gives 2 / 2 * 40 = 40, so the ellipse is 40 tall and 80
            // wide, and its right edge lies under the cursor.
            return 2 / aspectRatio * Math.Sqrt(Math.Pow(current.X - center.X, 2) + (Math.Pow(current.Y - center.Y, 2) * Math.Pow(aspectRatio, 2))); // http://www.mathopenref.com/coordpointellipse.html
        }

        private bool IsCorner(HorizontalAlignment resizerHorizontalAlignment, VerticalAlignment resizerVerticalAlignment)
        {
            return (resizerVerticalAlignment == VerticalAlignment.Top || resizerVerticalAlignment == VerticalAlignment.Bottom)
                && (resizerHorizontalAlignment == HorizontalAlignment.Left || resizerHorizontalAlignment == HorizontalAlignment.Right);
        }

        private void UpdateAngleRadians()
        {
            // adjust angle so that circular and linear gradients start from left to right
            double angle = this.IsRadial ? 90 - this._rotateTransform.Angle : this._rotateTransform.Angle;
            this.AngleRadians = this.DegreesToRadians(angle);
        }

        private void ExecuteGradientChanged(bool isPreview)
        {
            if (isPreview)
            {
                this._isPreviewUpdateNeeded = true;
                this._previewUpdateTimer?.Start();
            }
            else
            {
                // A final change clears the pending flag and stops the timer first, so a queued
                // preview cannot arrive after the final command.
                this._isPreviewUpdateNeeded = false;
                this._previewUpdateTimer?.Stop();
                // The command receives false here and true for previews.
                this.GradientChangedCommand?.Execute(isPreview);
            }
        }

        private void PreviewGradient()
        {
            if (this._isPreviewUpdateNeeded)
            {
                this.GradientChangedCommand?.Execute(true);
            }

            this._previewUpdateTimer.Stop();
        }
        #endregion
    }
}
