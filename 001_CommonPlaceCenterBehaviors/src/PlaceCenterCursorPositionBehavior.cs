/*
 * A WPF behavior that, once the element has loaded, swaps its cursor for a drawing of the bound
 * image centred on the origin, and on each left mouse press publishes where the press landed. The
 * press point is measured from the element's centre and then scaled into a range of -100 to 100 on
 * each axis using ImageWidth and ImageHeight. The cursor drawing is sized from the Image element's
 * own Width and Height, not from those two properties. CursorPosition is the only value the
 * behavior writes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using Common.Cursors.Management;

namespace Common.PlaceCenter.Behaviors
{
    public class PlaceCenterCursorPositionBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty CursorImageProperty = DependencyProperty.Register(nameof(CursorImage),
            typeof(Image),
            typeof(PlaceCenterCursorPositionBehavior),
            new PropertyMetadata());

        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register(nameof(ImageHeight),
            typeof(double),
            typeof(PlaceCenterCursorPositionBehavior),
            new PropertyMetadata(default(double)));

        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register(nameof(ImageWidth),
            typeof(double),
            typeof(PlaceCenterCursorPositionBehavior),
            new PropertyMetadata(default(double)));

        public static readonly DependencyProperty CursorPositionProperty = DependencyProperty.Register(nameof(CursorPosition),
            typeof(Point),
            typeof(PlaceCenterCursorPositionBehavior),
            new PropertyMetadata());

        public Image CursorImage
        {
            // The private getters let these values be set from markup or bindings while only this
            // class reads them.
            private get { return (Image)GetValue(CursorImageProperty); }
            set { SetValue(CursorImageProperty, value); }
        }

        public double ImageHeight
        {
            private get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        public double ImageWidth
        {
            private get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public Point CursorPosition
        {
            get { return (Point)GetValue(CursorPositionProperty); }
            set { SetValue(CursorPositionProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // The cursor is built only once, on Loaded, so CursorImage must already be set by
            // then.
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.MouseLeftButtonDown += OnAssociatedObjectMouseDown;
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            SetPlaceCenterCursor();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            if (AssociatedObject != null)
            {
                AssociatedObject.Loaded -= OnLoaded;
                AssociatedObject.MouseLeftButtonDown -= OnAssociatedObjectMouseDown;
            }
        }

        void OnAssociatedObjectMouseDown(object sender, MouseEventArgs e)
        {
            SetCurrentCursorPosition();
        }

        void SetCurrentCursorPosition()
        {
            var mousePosition = Mouse.GetPosition(AssociatedObject);

            // Moves the origin to the element's centre: on a 400x200 element, a press at (300,50)
            // becomes (100,-50).
            mousePosition.Offset(-AssociatedObject.ActualWidth / 2, -AssociatedObject.ActualHeight / 2);

            TranslateIntoRelativeCoordinateSystem(ref mousePosition);

            CursorPosition = mousePosition;
        }

        void SetPlaceCenterCursor()
        {
            // With no image or no Source the element keeps whatever cursor it already has.
            if (CursorImage?.Source != null)
            {
                var halfWidth = CursorImage.Width / 2;
                var halfHeight = CursorImage.Height / 2;

                var offset = new Point(halfWidth, halfHeight);

                var imageDrawing = new ImageDrawing
                {
                    Rect = new Rect(0, 0, CursorImage.Width, CursorImage.Height),
                    ImageSource = CursorImage.Source
                };

                // The negative half-size offsets centre the image on (0,0): a 32x32 image spans
                // -16 to 16 on each axis.
                var matrix = Matrix.Identity;
                matrix.OffsetX = -offset.X;
                matrix.OffsetY = -offset.Y;

                var transform = new MatrixTransform(matrix);

                var drawingGroup = new DrawingGroup();
                drawingGroup.Children.Add(imageDrawing);
                drawingGroup.Transform = transform;

                AssociatedObject.Cursor = CustomCursor.CreateCursorFromDrawing(drawingGroup);
            }
        }

        void TranslateIntoRelativeCoordinateSystem(ref Point point)
        {
            // Scales by 200/ImageWidth and clamps to -100 to 100: with ImageWidth 400, X=100
            // becomes 50, and any X beyond 200 either way clamps to ±100. At the default width of
            // 0, a nonzero X gives an infinity that clamps to ±100.
            point.X = Math.Min(Math.Max(-100, point.X * 200 / ImageWidth), 100);
            point.Y = Math.Min(Math.Max(-100, point.Y * 200 / ImageHeight), 100);
        }
    }
}
