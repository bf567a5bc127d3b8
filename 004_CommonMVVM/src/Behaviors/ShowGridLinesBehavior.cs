/*
 * Draws a lattice of thin, half-transparent white lines over the associated panel, centred so the
 * leftover space is split evenly on both sides, and shows or hides the panel through
 * IsGridLinesVisible. Lines are rebuilt from scratch on Loaded and on every SizeChanged, replacing
 * all of the panel's children, so the panel should hold nothing else. Although the behavior
 * attaches to any FrameworkElement, GenerateGridLines casts it to Grid, so it must be a Grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interactivity;
using System.Windows.Shapes;

namespace Common.MVVM.Behaviors
{
    public class ShowGridLinesBehavior : Behavior<FrameworkElement>
    {
        const double CellDimension = 50;

        public static readonly DependencyProperty IsGridLinesVisibleProperty = DependencyProperty.Register(nameof(IsGridLinesVisible), typeof(bool),
            typeof(ShowGridLinesBehavior), new PropertyMetadata(false, OnIsGridLinesVisiblePropertyChanged));

        public bool IsGridLinesVisible                                                                        
        {                                                                                                     
            get => (bool)GetValue(IsGridLinesVisibleProperty);                                                
            set => SetValue(IsGridLinesVisibleProperty, value);                                               
        }                                                                                                     

        static void OnIsGridLinesVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // AssociatedObject is null before attaching, so a value set then is applied by
            // OnAttached instead.
            if (d is ShowGridLinesBehavior showGridLines && showGridLines.AssociatedObject != null)
                showGridLines.AssociatedObject.Visibility = showGridLines.IsGridLinesVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void OnAttached()
        {
            AssociatedObject.Visibility = IsGridLinesVisible ? Visibility.Visible : Visibility.Collapsed;
        
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.SizeChanged += OnGridSizeChanged;
        }
        
        void OnGridSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            GenerateGridLines();
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.Loaded -= OnLoaded;
                AssociatedObject.SizeChanged -= OnGridSizeChanged;
            }
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            GenerateGridLines();
        }

        void GenerateGridLines()
        {
            var grid = (Grid)AssociatedObject;
            grid.Children.Clear();

            // An unset (NaN) explicit size falls back to the rendered size.
            var width = double.IsNaN(AssociatedObject.Width) ? AssociatedObject.ActualWidth : AssociatedObject.Width;
            var height = double.IsNaN(AssociatedObject.Height) ? AssociatedObject.ActualHeight : AssociatedObject.Height;

            var size = new Size(width, height);
  
            // Example: width 230 gives columnCount (230 - 30) / 50 + 2 = 6 and offsetX 30 / 2 =
            // 15, and the loop below places vertical lines at 15, 65, 115, 165 and 215, leaving 15
            // on each side. Height 120 gives rowCount 4, offsetY 10 and horizontal lines at 10, 60
            // and 110.
            var columnCount = (int)((width - width % CellDimension) / CellDimension) + 2;
            var rowCount = (int)((height - height % CellDimension) / CellDimension) + 2;

            var offsetX = width % CellDimension / 2;
            var offsetY = height % CellDimension / 2;

            var currentVerticalOffset = 0d;
            var currentHorizontalOffset = 0d;
            
            for (int i = 0; i < rowCount - 1; i++)
            {
                // Only the first line sits at the half-remainder offset, and each later one is a
                // full cell further on. With an exact multiple such as 200 the offset is 0 and the
                // first line lies on the edge.
                var step = i == 0 || i == rowCount - 1 ? offsetY : CellDimension;

                currentVerticalOffset += step;
                grid.Children.Add(GetGridLine(currentVerticalOffset, false, size));
            }
            
            for (int i = 0; i < columnCount - 1; i++)
            {
                var step = i == 0 || i == columnCount - 1 ? offsetX : CellDimension;
                
                currentHorizontalOffset += step;
                grid.Children.Add(GetGridLine(currentHorizontalOffset, true, size));
            }
        }

        static UIElement GetGridLine(double offset, bool isVertical, Size size)
        {
            // Hit testing is off so the lines never take mouse input.
            return new Line
            {
                Stroke = new SolidColorBrush(Colors.White),
                IsHitTestVisible = false,
                StrokeThickness = 1,
                Opacity = 0.5,
                X1 = isVertical ? offset : 0,
                X2 = isVertical ? offset : size.Width,
                Y1 = isVertical ? 0 : offset,
                Y2 = isVertical ? size.Height : offset
            };
        }
    }
}
