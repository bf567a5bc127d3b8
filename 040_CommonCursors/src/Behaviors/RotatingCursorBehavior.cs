/*
 * Gives a FrameworkElement a cursor image rotated to point from a pivot element's centre toward
 * the mouse. Setting Cursor loads that cursor's bitmap and hot spot into static fields, so every
 * instance of the behavior draws the last image chosen by any of them. Each change of
 * RotationAngle, GridScaleX, GridScaleY or Cursor, and each MouseEnter or MouseMove on the
 * element, calls RotateCursor, which computes an angle from the mouse position and builds a new
 * Cursor through CustomCursor.CreateCursorFromDrawing. Until an image has been loaded, the element
 * gets the standard arrow cursor.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Common.Cursors.Enums;
using Common.Cursors.Helpers;
using Common.Cursors.Management;
using Cursor = System.Windows.Input.Cursor;
using Point = System.Windows.Point;

namespace Common.Cursors.Behaviors
{
    /// <summary>
    /// Поведение для применения для контролов с поворачиваемой иконкой курсора.
    /// Создает иконку выбранного курсора с заданным углом поворота.
    /// </summary>
    public sealed class RotatingCursorBehavior : System.Windows.Interactivity.Behavior<FrameworkElement>
    {
        /// <summary>
        /// Top-left corner of the image rectangle, so the image is laid out in its own coordinates
        /// starting at (0, 0).
        /// </summary>
        private static readonly Point ImageRectLocation = new Point(0, 0);
        /// <summary>
        /// Hot spot of the loaded cursor in image coordinates; GetNewCursor subtracts it so that
        /// the rotation turns about this point.
        /// </summary>
        private static Point _imageCenter;

        /// <summary>
        /// Shared image drawing that stays null until SetRotateCursor finds a bitmap.
        /// </summary>
        private static ImageDrawing _rotateCursor;

        /// <summary>
        /// Base angle in degrees, added to the angle derived from the mouse; it defaults to 0.
        /// </summary>
        public static readonly DependencyProperty RotationAngleProperty =
            DependencyProperty.Register(nameof(RotationAngle), typeof(double), typeof(RotatingCursorBehavior),
                new PropertyMetadata(0.0, OnRotationAnglePropertyChanged));

        /// <summary>
        /// No default value is given, so the property starts at the enum's first value; the
        /// callback, and with it the image load, runs only when the value changes.
        /// </summary>
        public static readonly DependencyProperty CursorProperty = DependencyProperty.Register(
            nameof(Cursor), typeof(CursorEnum), typeof(RotatingCursorBehavior),
            new PropertyMetadata(OnCursorPropertyChanged));

        /// <summary>
        /// Element whose centre is the pivot for the angle; when it is null, the associated object
        /// is used.
        /// </summary>
        public static readonly DependencyProperty RotatoryElementProperty = 
            DependencyProperty.Register(nameof(RotatoryElement), typeof(FrameworkElement), typeof(RotatingCursorBehavior),
                new PropertyMetadata());
        
        /// <summary>
        /// RotateCursor reads only the sign of this scale and of GridScaleY.
        /// </summary>
        public static readonly DependencyProperty GridScaleXProperty =
            DependencyProperty.Register(nameof(GridScaleX), typeof(double), typeof(RotatingCursorBehavior),
                new PropertyMetadata(1.0, OnGridXPropertyChanged));

        public static readonly DependencyProperty GridScaleYProperty =
            DependencyProperty.Register(nameof(GridScaleY), typeof(double), typeof(RotatingCursorBehavior),
                new PropertyMetadata(1.0, OnGridScaleYPropertyChanged));
        
        public double RotationAngle
        {
            private get => (double)this.GetValue(RotationAngleProperty);
            set => this.SetValue(RotationAngleProperty, value);
        }

        public CursorEnum Cursor
        {
            private get => (CursorEnum)this.GetValue(CursorProperty);
            set => this.SetValue(CursorProperty, value);
        }
        public FrameworkElement RotatoryElement
        {
            private get => (FrameworkElement)this.GetValue(RotatoryElementProperty);
            set => this.SetValue(RotatoryElementProperty, value);
        }

        public double GridScaleX
        {
            get => (double)this.GetValue(GridScaleXProperty);
            set => this.SetValue(GridScaleXProperty, value);
        }

        public double GridScaleY
        {
            get => (double)this.GetValue(GridScaleYProperty);
            set => this.SetValue(GridScaleYProperty, value);
        }

        private static void OnGridXPropertyChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            if (dp is RotatingCursorBehavior behavior)
            {
                behavior.RotateCursor();
            }
        }

        private static void OnGridScaleYPropertyChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            if (dp is RotatingCursorBehavior behavior)
            {
                behavior.RotateCursor();
            }
        }

        private static void OnRotationAnglePropertyChanged(
            DependencyObject dp, DependencyPropertyChangedEventArgs args)
        {
            if (dp is RotatingCursorBehavior behavior)
            {
                behavior.RotateCursor();
            }
        }
        
        private static void OnCursorPropertyChanged(DependencyObject dp, DependencyPropertyChangedEventArgs args)
        {
            if (dp is RotatingCursorBehavior behavior)
            {
                SetRotateCursor(behavior.Cursor);
                behavior.RotateCursor();
            }
        }

        private void RotateCursor()
        {
            if (this.AssociatedObject != null)
            {
                // Prefers the pivot element and falls back to the element that carries the cursor.
                var element = this.RotatoryElement ?? this.AssociatedObject;
                var point = Mouse.GetPosition(element);
                // Shifting by half the actual size makes the point relative to the element's
                // centre, with Y growing downward.
                point.Offset(-(element.ActualWidth / 2), -(element.ActualHeight / 2));

                // Math.Sign turns a scale of -2 into -1, which mirrors that axis; a scale of 0
                // gives 0 and removes that axis's term.
                var signX = Math.Sign(this.GridScaleX);
                var signY = Math.Sign(this.GridScaleY);
                // When the mouse is level with the centre, the arctangent would divide by zero, so
                // a fixed 90 degrees, signed by the X scale and the side of the point, is used. For
                // example, with angle 0, X scale 1 and a point at (10, -10), the result is
                // 0 - 1 * (-45) = 45.
                var angle = Math.Abs(point.Y) < double.Epsilon ?
                    signY * RotationAngle - signX * Math.Sign(point.X) * 90 :
                    signY * RotationAngle - signX * Math.Atan(point.X / point.Y) * 180 / Math.PI;

                // A negative Y scale reflects the result, so the angle becomes 180 - angle.
                if (signY < 0)
                {
                    angle = 180 - angle; 
                }

                // The arctangent only covers -90 to 90 degrees, so when the mouse is level with or
                // below the centre the result is turned by 180. With angle 0 and scales 1, a mouse
                // at (0, -10) above the centre gives 0, while one at (0, 10) below gives 0 - 180 =
                // -180.
                if (point.Y >= 0)
                {
                    angle -= 180;
                }

                SetCursor(angle);
            }
        }

        /// <summary>
        /// A null bitmap leaves the previous image and hot spot in place.
        /// </summary>
        private static void SetRotateCursor(CursorEnum cursor)
        {
            var cursorImage = CursorHelper.Instance.GetCursorBitmapSource(cursor);
            if (cursorImage != null)
            {
                _imageCenter = CursorHelper.Instance.GetCursorHotspot(cursor);
                _rotateCursor = new ImageDrawing
                {
                    Rect = new Rect(ImageRectLocation.X, ImageRectLocation.Y, cursorImage.Width, cursorImage.Height),
                    ImageSource = cursorImage
                };
            }
        }
        
        /// <summary>
        /// Loaded sets the first cursor, and the enter and move handlers keep it updated after
        /// that.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Loaded += this.OnLoad;
            this.AssociatedObject.MouseEnter += this.OnAssociatedObjectMouseEnterOrMove;
            this.AssociatedObject.MouseMove += this.OnAssociatedObjectMouseEnterOrMove;
        }

        private void OnAssociatedObjectMouseEnterOrMove(object sender, MouseEventArgs e)
        {
            this.RotateCursor();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.MouseEnter -= this.OnAssociatedObjectMouseEnterOrMove;
                this.AssociatedObject.MouseMove -= this.OnAssociatedObjectMouseEnterOrMove;
                this.AssociatedObject.Loaded -= this.OnLoad;
            }
        }

        private Cursor GetNewCursor(double angle)
        {
            if (this.AssociatedObject is null || _rotateCursor is null)
            {
                return System.Windows.Input.Cursors.Arrow;
            }

            // The same shared ImageDrawing instance is added to each new group.
            var drawingImage = _rotateCursor;
            // The matrix first shifts the image so that its hot spot sits at (0, 0) and then
            // rotates it by angle degrees around that origin, which is why the cursor's hot spot
            // is passed as (0, 0).
            var tmpMatrix = Matrix.Identity;
            tmpMatrix.OffsetX = -_imageCenter.X;
            tmpMatrix.OffsetY = -_imageCenter.Y;
            tmpMatrix.Rotate(angle);
            var matrixTransform = new MatrixTransform(tmpMatrix);
            var drawingGroup = new DrawingGroup();
            drawingGroup.Children.Add(drawingImage);
            drawingGroup.Transform = matrixTransform;
            return CustomCursor.CreateCursorFromDrawing(drawingGroup, new Point());
        }

        private void SetCursor(double angle)
        {
            this.SetCursor(this.AssociatedObject, angle);
        }

        private void SetCursor(FrameworkElement frameworkElement, double angle)
        {
            if (frameworkElement is not null)
            {
                frameworkElement.Cursor = this.GetNewCursor(angle);
            }
        }

        /// <summary>
        /// On Loaded only RotationAngle is used, not the mouse position, until the first mouse
        /// event arrives.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            this.SetCursor(this.RotationAngle);
        }
    }
}
