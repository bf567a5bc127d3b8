/*
 * A WPF overlay that lets the user place, stretch and rotate a gradient band over an image by
 * dragging thumbs on a canvas. The bound state is the relative CenterPoint, AngleRadians and
 * Blend; their change callbacks re-centre, rotate or re-height the inner GradientControl, and
 * thumb drags write new values back. One RotateTransform is shared by GradientControl and
 * MoveThumb and is created lazily, so InitTransform must run before Move or Resize read it. During
 * drags GradientChangedCommand runs with true through a timer, and once with false when any drag
 * completes.
 */
namespace Common.UserControls.Controls {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Threading;

	using Consts;

	public partial class SetOrientationGradientTool {
		/// <summary>
		/// Centre of the band as a fraction (0..1) of this tool's actual size; its callback clamps
		/// it and re-centres both MoveThumb and GradientControl.
		/// </summary>
		public static readonly DependencyProperty CenterPointProperty = DependencyProperty.Register(
			nameof(CenterPoint), typeof(Point), typeof(SetOrientationGradientTool),
			new PropertyMetadata(CenterPointPropertyChangedCallback));
		/// <summary>
		/// Band angle in radians; its callback converts it to degrees and applies it through
		/// SetAngle, which writes the normalised value back here.
		/// </summary>
		public static readonly DependencyProperty AngleRadiansProperty = DependencyProperty.Register(
			nameof(AngleRadians), typeof(double), typeof(SetOrientationGradientTool),
			new PropertyMetadata(0d, AngleRadiansPropertyChangedCallback));
		/// <summary>
		/// Band half-height as a fraction of the tool height: height = 2 * Blend * ActualHeight,
		/// e.g. 0.25 on a 400 px tall tool gives 200 px.
		/// </summary>
		public static readonly DependencyProperty BlendProperty = DependencyProperty.Register(
			nameof(Blend), typeof(double), typeof(SetOrientationGradientTool),
			new PropertyMetadata(BlendPropertyChangedCallback));
		/// <summary>
		/// Published after every width or height change, together with ScreenImageSize.
		/// </summary>
		public static readonly DependencyProperty InnerControlSizeProperty = DependencyProperty.Register(
			nameof(InnerControlSize), typeof(Size), typeof(SetOrientationGradientTool),
			new PropertyMetadata(default(Size)));
		public static readonly DependencyProperty ScreenImageSizeProperty = DependencyProperty.Register(
			nameof(ScreenImageSize), typeof(Size), typeof(SetOrientationGradientTool),
			new PropertyMetadata(default(Size)));

		/// <summary>
		/// Executed with true for interim previews and with false for the final value.
		/// </summary>
		public static DependencyProperty GradientChangedCommandProperty = DependencyProperty.Register(
			nameof(GradientChangedCommand), typeof(ICommand), typeof(SetOrientationGradientTool));
		public static readonly DependencyProperty AngleProperty = DependencyProperty.Register(
			nameof(Angle), typeof(double), typeof(SetOrientationGradientTool),
			new PropertyMetadata(0d));
		/// <summary>
		/// Receives the raw angle given to SetAngle, before it is wrapped into ±180.
		/// </summary>
		public static readonly DependencyProperty RotationCursorAngleProperty = DependencyProperty.Register(
			nameof(RotationCursorAngle), typeof(double), typeof(SetOrientationGradientTool),
			new PropertyMetadata(0d));
		public static readonly DependencyProperty MoveThumbDiameterProperty = DependencyProperty.Register(
			nameof(MoveThumbDiameter), typeof(int), typeof(SetOrientationGradientTool),
			new PropertyMetadata(20));
		public static readonly DependencyProperty MoveThumbStrokeThicknessProperty = DependencyProperty.Register(
			nameof(MoveThumbStrokeThickness), typeof(int), typeof(SetOrientationGradientTool),
			new PropertyMetadata(3));

		/// <summary>
		/// Transform angle captured when a drag starts; Rotate adds the mouse sweep to it.
		/// </summary>
		private double _initAngle;
		private bool _isPreviewUpdateNeeded;

		/// <summary>
		/// Band centre in canvas pixels, kept inside the tool's actual bounds.
		/// </summary>
		private Point _centerAbsoluteLocation;
		private Point _renderTransformOrigin;
		/// <summary>
		/// Rotation pivot in canvas coordinates, fixed at rotate-drag start.
		/// </summary>
		private Point _centerTransformPoint;

		private Vector _startVector;

		private RotateTransform _rotateTransform;

		private DispatcherTimer _previewUpdateTimer;

		public Point CenterPoint {
			get => (Point)this.GetValue(CenterPointProperty);
			set => this.SetValue(CenterPointProperty, value);
		}

		public double AngleRadians {
			get => (double)this.GetValue(AngleRadiansProperty);
			set => this.SetValue(AngleRadiansProperty, value);
		}
		public double Blend {
			get => (double)this.GetValue(BlendProperty);
			set => this.SetValue(BlendProperty, value);
		}
		public Size InnerControlSize {
			get => (Size)this.GetValue(InnerControlSizeProperty);
			set => this.SetValue(InnerControlSizeProperty, value);
		}
		public Size ScreenImageSize {
			get => (Size)this.GetValue(ScreenImageSizeProperty);
			set => this.SetValue(ScreenImageSizeProperty, value);
		}

		public ICommand GradientChangedCommand {
			get => (ICommand)this.GetValue(GradientChangedCommandProperty);
			set => this.SetValue(GradientChangedCommandProperty, value);
		}
		public double Angle {
			get => (double)this.GetValue(AngleProperty);
			set => this.SetValue(AngleProperty, value);
		}

		public double RotationCursorAngle {
			get => (double)this.GetValue(RotationCursorAngleProperty);
			set => this.SetValue(RotationCursorAngleProperty, value);
		}
		public int MoveThumbDiameter {
			get => (int)this.GetValue(MoveThumbDiameterProperty);
			set => this.SetValue(MoveThumbDiameterProperty, value);
		}
		public int MoveThumbStrokeThickness {
			get => (int)this.GetValue(MoveThumbStrokeThicknessProperty);
			set => this.SetValue(MoveThumbStrokeThicknessProperty, value);
		}

		/// <summary>
		/// Current canvas placement of the band; the resize maths works from these values.
		/// </summary>
		private double _controlTop => Canvas.GetTop(this.GradientControl);

		private double _controlLeft => Canvas.GetLeft(this.GradientControl);

		private double _controlActualHeight => this.GradientControl.ActualHeight;

		private double _controlHeight => this.GradientControl.Height;

		private double _controlWidth => this.GradientControl.Width;

		private double _controlMinHeight => this.GradientControl.MinHeight;

		/// <summary>
		/// Initial layout is deferred to Loaded, when actual sizes are known.
		/// </summary>
		public SetOrientationGradientTool() {
			this.InitializeComponent();

			this.Loaded += OnLoaded;
			this.SizeChanged += OnSizeChanged;
		}

		private static void CenterPointPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			(sender as SetOrientationGradientTool)?.InitCenterLocation();
		}

		private static void AngleRadiansPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			(sender as SetOrientationGradientTool)?.SetAngleInDegrees();
		}

		private static void BlendPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
			(sender as SetOrientationGradientTool)?.Resize();
		}

		private void OnLoaded(object sender, RoutedEventArgs e) {
			(sender as SetOrientationGradientTool)?.InitControl();
		}

		private void OnSizeChanged(object sender, SizeChangedEventArgs e) {
			// The first size change comes from an empty size; Loaded already lays out that case.
			if (e.PreviousSize != default(Size)) {
				this.InitializeControlWidth();
				this.InitializeControlHeight();
				this.InitCenterLocation();
			}
		}

		/// <summary>
		/// Live moves only schedule a preview; ThumbOnDragCompleted sends the final value.
		/// </summary>
		private void MoveThumbOnDragDelta(object sender, DragDeltaEventArgs e) {
			var dragDelta = new Point(e.HorizontalChange, e.VerticalChange);
			this.Move(dragDelta);

			this.ExecuteGradientChanged(true);
		}

		private void ResizeThumbOnDragStarted(object sender, DragStartedEventArgs e) {
			this.InitTransform();
		}

		/// <summary>
		/// The resizer's VerticalAlignment tells which edge is dragged; Handled stops the event
		/// from bubbling further.
		/// </summary>
		private void ResizeThumbOnDragDelta(object sender, DragDeltaEventArgs e) {
			if (sender is FrameworkElement resizer) {
				var dragDelta = new Point(e.HorizontalChange, e.VerticalChange);
				this.Resize(dragDelta, resizer.VerticalAlignment);
				e.Handled = true;

				this.ExecuteGradientChanged(true);
			}
		}

		private void RotateThumbOnDragStarted(object sender, DragStartedEventArgs e) {
			this.RotateDragStarted();
		}

		private void RotateThumbOnDragDelta(object sender, DragDeltaEventArgs e) {
			this.Rotate();

			this.ExecuteGradientChanged(true);
		}

		/// <summary>
		/// Shared by every thumb: stops pending previews and commits once.
		/// </summary>
		private void ThumbOnDragCompleted(object sender, DragCompletedEventArgs e) {
			this.ExecuteGradientChanged(false);
		}

		/// <summary>
		/// Before layout ActualHeight is zero, so the height would collapse to MinHeight; the
		/// update is skipped until there is a size.
		/// </summary>
		public void Resize() {
			if (Math.Abs(this.ActualHeight) > double.Epsilon) {
				this.SetHeight(2 * this.Blend * this.ActualHeight);
				this.SetAbsoluteLocationByCenterLocation();
			}
		}

		public void SetAngleInDegrees() {
			this.SetAngle(this.RadiansToDegrees(this.AngleRadians));
		}
		/// <summary>
		/// MoveThumb shares the band's rotation, so its drag delta is in rotated coordinates and is
		/// mapped back to canvas space, e.g. at 90° a delta of (10, 0) becomes (0, 10). The new
		/// centre is clamped and the band re-centred on it.
		/// </summary>
		private void Move(Point dragDelta) {
			this.InitTransform();

			dragDelta = this._rotateTransform.Transform(dragDelta);

			var x = this._centerAbsoluteLocation.X + dragDelta.X;
			var y = this._centerAbsoluteLocation.Y + dragDelta.Y;

			var centerAbsoluteLocation = new Point(x, y);
			this.SetCenterLocationByAbsolute(centerAbsoluteLocation);
			this.SetAbsoluteLocationByCenterLocation();
		}

		/// <summary>
		/// dy is how much the band shrinks: dragging the top edge down by 10 gives dy = 10, and the
		/// bottom edge down gives -10 (it grows). It is capped so the height cannot go below
		/// MinHeight. The top/left corrections keep the opposite edge fixed under rotation about
		/// RenderTransformOrigin; at angle 0 a top drag of 10 moves Top by 10 and cuts the height
		/// by 10.
		/// </summary>
		private void Resize(Point dragDelta, VerticalAlignment resizerVerticalAlignment) {
			var angle = this.AngleRadians;

			var sign = resizerVerticalAlignment == VerticalAlignment.Bottom ? -1 : 1;
			var dy = Math.Min(sign * dragDelta.Y, this._controlActualHeight - this._controlMinHeight);
			var newTop = this._controlTop + this._renderTransformOrigin.Y * dy * (1 - Math.Cos(-angle));
			var newLeft = this._controlLeft - this._renderTransformOrigin.Y * dy * Math.Sin(-angle);

			if (resizerVerticalAlignment == VerticalAlignment.Top) {
				newTop += dy * Math.Cos(-angle);
				newLeft += dy * Math.Sin(-angle);
			}


			this.SetLocation(newLeft, newTop);
			// Dragging past the opposite edge flips the band by 180° so it keeps facing the
			// cursor.
			if (this._controlHeight - sign * dragDelta.Y < 0)
				this.SetAngle(this._rotateTransform.Angle + 180);

			var height = Math.Max(this._controlHeight - dy, this._controlMinHeight);
			this.SetHeight(height);

			this.SetCenterLocationByAbsoluteLocation();

			// SetCurrentValue keeps any binding on Blend; its callback re-runs Resize(), which
			// recomputes the same height and re-centres.
			this.SetCurrentValue(BlendProperty, height / 2 / this.ActualHeight);
		}

		/// <summary>
		/// Vector.AngleBetween gives the signed sweep in degrees since the drag started; it is
		/// rounded to whole degrees and added to the start angle.
		/// </summary>
		private void Rotate() {
			var curVector = System.Windows.Point.Subtract(Mouse.GetPosition(this.GradientCanvas), this._centerTransformPoint);

			var angleBetween = Vector.AngleBetween(this._startVector, curVector);
			var angle = this._initAngle + Math.Round(angleBetween, 0);

			this.SetAngle(angle);
		}

		/// <summary>
		/// Order matters: sizes are needed before centring, and centring before the transform is
		/// captured.
		/// </summary>
		private void InitControl() {
			this.InitTimer();

			this.InitializeControlWidth();
			this.InitializeControlHeight();
			this.InitCenterLocation();
			this.InitTransform();
		}

		/// <summary>
		/// A previous timer from an earlier Loaded is stopped first. This DispatcherTimer
		/// constructor starts the timer at once, so an initial tick can run PreviewGradient; with
		/// no pending update it only stops the timer.
		/// </summary>
		private void InitTimer(){
			if (this._previewUpdateTimer != null) {
				_previewUpdateTimer.Stop();
				_previewUpdateTimer = null;
			}

			_previewUpdateTimer = new DispatcherTimer(UITimingConsts.GradientToolPreviewUpdate, DispatcherPriority.Normal,
				(s, e) => {
					this.PreviewGradient();
				},Dispatcher);
		}

		private void InitCenterLocation() {
			this.SetCenterLocationByRelative(this.CenterPoint);
			this.SetAbsoluteLocationByCenterLocation();
		}

		/// <summary>
		/// Width is twice the tool's diagonal so the rotated band covers the whole tool from any
		/// centre inside it, e.g. 300×400 gives a diagonal of 500 and a width of 1000, which also
		/// caps the height.
		/// </summary>
		private void InitializeControlWidth() {
			var hypotenuse = this.GetHypotenuse(this.ActualWidth, this.ActualHeight);
			this.SetWidth(hypotenuse * 2);
			this.SetMaxHeight(hypotenuse * 2);
		}

		private void InitializeControlHeight() {
			this.SetHeight(2 * this.Blend * this.ActualHeight);
		}

		/// <summary>
		/// The pivot is the RenderTransformOrigin point of the band mapped to canvas coordinates,
		/// so it includes the current rotation.
		/// </summary>
		private void RotateDragStarted() {
			var relativeRotatePoint = new Point(this._controlWidth * this._renderTransformOrigin.X, this._controlHeight * this._renderTransformOrigin.Y);
			this._centerTransformPoint = this.GradientControl.TranslatePoint(relativeRotatePoint, this.GradientCanvas);
			var center_center = this._centerTransformPoint;

			var curMouseAbsolutePoint = Mouse.GetPosition(this.GradientCanvas);
			this._startVector = Point.Subtract(curMouseAbsolutePoint, center_center);

			this.InitTransform();
		}

		private void InitTransform() {
			this._renderTransformOrigin = this.GradientControl.RenderTransformOrigin;

			// Assigning the result again is harmless, since GetRotateTransform sets the field
			// itself.
			this._rotateTransform = this._rotateTransform ?? this.GetRotateTransform();
			this._initAngle = this._rotateTransform.Angle;
		}

		/// <summary>
		/// Both elements get the same instance, so the move thumb turns with the band.
		/// </summary>
		private RotateTransform GetRotateTransform() {
			if (this._rotateTransform == null) {
				this._rotateTransform = new RotateTransform(0);
				this.GradientControl.RenderTransform = this._rotateTransform;
				this.MoveThumb.RenderTransform = this._rotateTransform;
			}

			return this._rotateTransform;
		}

		private void SetCenterLocationByAbsolute(Point absoluteCenterLocation) {
			// Clamp to [0, ActualWidth] × [0, ActualHeight] before deriving the relative
			// CenterPoint.
			double x = absoluteCenterLocation.X < 0 ? 0 : absoluteCenterLocation.X > this.ActualWidth ? this.ActualWidth : absoluteCenterLocation.X,
						y = absoluteCenterLocation.Y < 0 ? 0 : absoluteCenterLocation.Y > this.ActualHeight ? this.ActualHeight : absoluteCenterLocation.Y;

			this.SetCenterAbsoluteLocation(x, y);

			// If the value differs, setting CenterPoint re-enters its callback and re-centres from
			// the relative value.
			this.CenterPoint = new Point(this._centerAbsoluteLocation.X / this.ActualWidth, this._centerAbsoluteLocation.Y / this.ActualHeight);
		}

		private void SetCenterAbsoluteLocation(double x, double y) {
			this._centerAbsoluteLocation = new Point(x, y);

			this.CenterElement(this.MoveThumb, this._centerAbsoluteLocation);
		}

		private void SetCenterLocationByRelative(Point relativeCenterLocation) {
			// Relative coordinates are clamped to 0..1 before being scaled to pixels.
			double x = relativeCenterLocation.X < 0 ? 0 : relativeCenterLocation.X > 1 ? 1 : relativeCenterLocation.X,
						y = relativeCenterLocation.Y < 0 ? 0 : relativeCenterLocation.Y > 1 ? 1 : relativeCenterLocation.Y;

			this.CenterPoint = new Point(x, y);

			this.SetCenterAbsoluteLocation(this.CenterPoint.X * this.ActualWidth, this.CenterPoint.Y * this.ActualHeight);
		}

		/// <summary>
		/// The centre comes from the unrotated layout box: Left + Width/2, Top + Height/2.
		/// </summary>
		private void SetCenterLocationByAbsoluteLocation() {
			var centerAbsolutePoint = new Point(this._controlLeft + this._controlWidth / 2, this._controlTop + this._controlHeight / 2);
			this.SetCenterLocationByAbsolute(centerAbsolutePoint);
		}

		private void SetAbsoluteLocationByCenterLocation() {
			this.CenterElement(this.GradientControl, this._centerAbsoluteLocation);
		}

		private void SetLocation(double x, double y) {
			Canvas.SetLeft(this.GradientControl, x);
			Canvas.SetTop(this.GradientControl, y);
		}

		/// <summary>
		/// Uses the explicit Width/Height that the setters assign, not ActualWidth/ActualHeight.
		/// </summary>
		private void CenterElement(FrameworkElement element, Point center) {
			Canvas.SetTop(element, center.Y - element.Height / 2);
			Canvas.SetLeft(element, center.X - element.Width / 2);
		}

		private void SetMaxHeight(double maxHeight) {
			this.GradientControl.MaxHeight = maxHeight;
		}

		/// <summary>
		/// Clamps to [MinHeight, MaxHeight]; RenderSize is read before layout runs again, so the
		/// published sizes can be from the last pass.
		/// </summary>
		private void SetHeight(double heightInner) {
			if (heightInner > this.GradientControl.MaxHeight)
				this.GradientControl.Height = this.GradientControl.MaxHeight;
			else if (heightInner < this.GradientControl.MinHeight)
				this.GradientControl.Height = this.GradientControl.MinHeight;
			else
				this.GradientControl.Height = heightInner;

			this.InnerControlSize = this.GradientControl.RenderSize;
			this.ScreenImageSize = this.RenderSize;
		}

		private void SetWidth(double widthInner) {
			this.GradientControl.Width = widthInner;
			this.InnerControlSize = this.GradientControl.RenderSize;
			this.ScreenImageSize = this.RenderSize;
		}

		/// <summary>
		/// Angles beyond ±180 are wrapped into range, e.g. 190 gives -170 and -200 gives 160.
		/// </summary>
		private void SetAngle(double angle) {
			this.RotationCursorAngle = angle;

			this._rotateTransform = this._rotateTransform ?? this.GetRotateTransform();

			var goodAngle = Math.Abs(angle);
			if (goodAngle > 180) {
				angle = goodAngle / angle * ((goodAngle % 180) - 180);
			}

			this._rotateTransform.Angle = angle;

			this.UpdateAngleRadians();

			this.GradientControl.InvalidateMeasure();
		}

		private double GetHypotenuse(double cathetus1, double cathetus2) {
			return Math.Sqrt(cathetus1 * cathetus1 + cathetus2 * cathetus2);
		}

		private double DegreesToRadians(double degrees) {
			return degrees * Math.PI / 180;
		}

		private double RadiansToDegrees(double radians) {
			return radians * 180 / Math.PI;
		}

		private void UpdateAngleRadians() {
			var angle = this._rotateTransform.Angle;
			this.AngleRadians = this.DegreesToRadians(angle);
		}

		/// <summary>
		/// Previews only raise a flag and start the timer, so PreviewGradient executes the command
		/// later; the final call clears the flag so a queued tick sends nothing.
		/// </summary>
		private void ExecuteGradientChanged(bool isPreview) {
			if (isPreview) {
				this._isPreviewUpdateNeeded = true;

				this._previewUpdateTimer?.Start();
			}
			else {
				this._isPreviewUpdateNeeded = false;

				this._previewUpdateTimer?.Stop();

				this.GradientChangedCommand?.Execute(false);
			}
		}

		/// <summary>
		/// The timer is stopped after each tick, so each Start yields at most one preview.
		/// </summary>
		private void PreviewGradient() {
			if (this._isPreviewUpdateNeeded) {
				this.GradientChangedCommand?.Execute(true);
			}

			this._previewUpdateTimer.Stop();
		}
	}
}
