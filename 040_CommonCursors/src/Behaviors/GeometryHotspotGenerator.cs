/*
 * Builds the WPF drawings used as cursor hotspot overlays, each centred on the drawing origin so a
 * caller can place it at the cursor's hot spot. The splitter, plus and minus shapes are each two
 * filled polygons made by GenerateGeometryDrawing: a larger white shape and, drawn over it, an
 * inset black shape, so a white rim surrounds the black mark. The two layers go into a
 * DrawingGroup whose TranslateTransform moves the shape's centre to (0, 0). The circle methods
 * return single ellipses already centred at the origin and sized by the caller's radius.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Common.Cursors.Native.Types;

namespace Common.Cursors.Behaviors
{
    using Brush = System.Windows.Media.Brush;

    /// <summary>
    /// Хелпер для создания иконок курсоров разных видов.
    /// </summary>
    public static class GeometryHotspotGenerator
    {
        /// <summary>
        /// Holds the white brush that GetBorderBrush creates on first use; the same instance then
        /// fills the outer layer of every shape.
        /// </summary>
        private static Brush _borderBrushHotspot;
        /// <summary>
        /// Holds the black brush that GetForegoundBrush creates on first use; the same instance
        /// then fills the inner layer of every shape.
        /// </summary>
        private static Brush _fillBrushHotspot;

        /// <summary>
        /// Получить иконку курсора "Разделитель"
        /// </summary>
        public static System.Windows.Media.Drawing GetSplitter()
        {
            // Outer layer: a double-headed horizontal arrow crossed by a vertical bar, spanning x
            // 0 to 17 and y 0 to 16, with both arrow tips on the row y = 8.
            var geomStartPoint1 = new Point(0d, 8d);
            var geomCollection1 = new List<Point>
            {
                new Point(5.5d, 2.5d), new Point(5.5d, 6d), new Point(6.5d, 6d), new Point(6.5d, 0d),
                new Point(10.5d, 0d), new Point(10.5d, 6d), new Point(11.5d, 6d), new Point(11.5d, 2.5d),
                new Point(17d, 8d), new Point(11.5d, 13.5d), new Point(11.5d, 10d), new Point(10.5d, 10d),
                new Point(10.5d, 16d), new Point(6.5d, 16d), new Point(6.5d, 10d), new Point(5.5d, 10d),
                new Point(5.5d, 13.5d)
            };
            // Inner layer: the same outline inset by 1 to 1.5 units, so the white outer layer
            // shows as a rim around it.
            var geomStartPoint2 = new Point(1.5d, 8d);
            var geomCollection2 = new List<Point>
            {
                new Point(4.5d, 5d), new Point(4.5d, 7d), new Point(7.5d, 7d), new Point(7.5d, 1d),
                new Point(9.5d, 1d), new Point(9.5d, 7d), new Point(12.5d, 7d), new Point(12.5d, 5d),
                new Point(15.5d, 8d), new Point(12.5d, 11d), new Point(12.5d, 9d), new Point(9.5d, 9d),
                new Point(9.5d, 15d), new Point(7.5d, 15d), new Point(7.5d, 9d), new Point(4.5d, 9d),
                new Point(4.5d, 11d)
            };
            // The outer drawing is placed first in the group, so it is drawn first and the inner
            // black shape is painted on top of it.
            var geometryDrawing1 = GenerateGeometryDrawing(geomStartPoint1, geomCollection1, GetBorderBrush());
            var geometryDrawing2 = GenerateGeometryDrawing(geomStartPoint2, geomCollection2, GetForegoundBrush());
            // Translating by (-8, -8) brings the point (8, 8), which lies on the arrow-tip row, to
            // the origin.
            var drawingGroup = new DrawingGroup() {
                Children = new DrawingCollection(new[] { geometryDrawing1, geometryDrawing2 }),
                Transform = new TranslateTransform(-8d, -8d)
            };
                
            return drawingGroup;
        }
        
        /// <summary>
        /// Получить иконку курсора "Плюсик" для нечетного кол-ва пиксэлей
        /// </summary>
        public static System.Windows.Media.Drawing GetOddPlus()
        {
            // Outer layer: a plus 9 units wide and tall whose arms are 3 units thick, running from
            // 3 to 6.
            var geomStartPoint1 = new Point(0d, 3d);
            var geomCollection1 = new List<Point>
            {
                new Point(3d, 3d), new Point(3d, 0d), new Point(6d, 0d), new Point(6d, 3d), new Point(9d, 3d),
                new Point(9d, 6d), new Point(6d, 6d), new Point(6d, 9d), new Point(3d, 9d), new Point(3d, 6d),
                new Point(0d, 6d)
            };
            // Inner layer: arms 1 unit thick, running from 4 to 5, which leaves a 1-unit white rim
            // on every side.
            var geomStartPoint2 = new Point(1d, 4d);
            var geomCollection2 = new List<Point>
            {
                new Point(4d, 4d), new Point(4d, 1d), new Point(5d, 1d), new Point(5d, 4d), new Point(8d, 4d),
                new Point(8d, 5d), new Point(5d, 5d), new Point(5d, 8d), new Point(4d, 8d), new Point(4d, 5d),
                new Point(1d, 5d)
            };
            var geometryDrawing1 = GenerateGeometryDrawing(geomStartPoint1, geomCollection1, GetBorderBrush());
            var geometryDrawing2 = GenerateGeometryDrawing(geomStartPoint2, geomCollection2, GetForegoundBrush());
            // Translating by -4.5 puts the middle of the 1-unit inner arm (4 to 5) at the origin,
            // so the odd-width centre line is split evenly.
            var drawingGroup = new DrawingGroup() {
                Children = new DrawingCollection(new[] { geometryDrawing1, geometryDrawing2 }),
                Transform = new TranslateTransform(-4.5d, -4.5d)
            };

            // High-quality scaling smooths the shape when the drawing is scaled.
            RenderOptions.SetBitmapScalingMode(drawingGroup, BitmapScalingMode.HighQuality);

            return drawingGroup;
        }
        
        /// <summary>
        /// Получить иконку курсора "Плюсик" для четного кол-ва пиксэлей
        /// </summary>
        public static System.Windows.Media.Drawing GetEvenPlus()
        {
            // Outer layer: an 8-unit plus whose arms are 4 units thick, running from 2 to 6.
            var geomStartPoint1 = new Point(0d, 2d);
            var geomCollection1 = new List<Point>
            {
                new Point(2d, 2d), new Point(2d, 0d), new Point(6d, 0d), new Point(6d, 2d), new Point(8d, 2d),
                new Point(8, 6d), new Point(6d, 6d), new Point(6d, 8d), new Point(2d, 8d), new Point(2d, 6d),
                new Point(0d, 6d)
            };
            // Inner layer: spans 2 to 6 with arms 2 units thick (3 to 5), so the rim is 1 unit
            // along the arm sides and 2 units at the arm ends.
            var geomStartPoint2 = new Point(2d, 3d);
            var geomCollection2 = new List<Point>
            {
                new Point(3d, 3d), new Point(3d, 2d), new Point(5d, 2d), new Point(5d, 3d), new Point(6d, 3d),
                new Point(6d, 5d), new Point(5d, 5d), new Point(5d, 6d), new Point(3d, 6d), new Point(3d, 5d),
                new Point(2d, 5d)
            };
            var geometryDrawing1 = GenerateGeometryDrawing(geomStartPoint1, geomCollection1, GetBorderBrush());
            var geometryDrawing2 = GenerateGeometryDrawing(geomStartPoint2, geomCollection2, GetForegoundBrush());
            // Translating by -4 puts the point (4, 4), which falls on a unit boundary between the
            // two inner arm units, at the origin.
            var drawingGroup = new DrawingGroup() {
                Children = new DrawingCollection(new[] { geometryDrawing1, geometryDrawing2 }),
                Transform = new TranslateTransform(-4d, -4d)
            };

            // Nearest-neighbour scaling and aliased edges keep the whole-unit edges as hard pixel
            // edges instead of blending them.
            RenderOptions.SetBitmapScalingMode(drawingGroup, BitmapScalingMode.NearestNeighbor);
            RenderOptions.SetEdgeMode(drawingGroup, EdgeMode.Aliased);

            return drawingGroup;
        }
        
        /// <summary>
        /// Получить иконку курсора "Минус"
        /// </summary>
        public static System.Windows.Media.Drawing GetMinus()
        {
            // The default Point is (0, 0), so the outer layer is a 9 by 3 rectangle from the
            // origin.
            var geomStartPoint1 = new Point();
            var geomCollection1 = new List<Point>
            {
                new Point(9d, 0d), new Point(9d, 3d), new Point(0d, 3d)
            };
            // Inner rectangle from (1, 1) to (8, 2), which leaves a 1-unit white rim all round.
            var geomStartPoint2 = new Point(1d, 1d);
            var geomCollection2 = new List<Point>
            {
                new Point(8d, 1d), new Point(8d, 2d), new Point(1d, 2d)
            };
            var geometryDrawing1 = GenerateGeometryDrawing(geomStartPoint1, geomCollection1, GetBorderBrush());
            var geometryDrawing2 = GenerateGeometryDrawing(geomStartPoint2, geomCollection2, GetForegoundBrush());

            // Translating by (-5, -2) puts the point (5, 2) at the origin.
            var drawingGroup = new DrawingGroup()
            {
                Children = new DrawingCollection(new[] { geometryDrawing1, geometryDrawing2 }),
                Transform = new TranslateTransform(-5d, -2d)
            };

            return drawingGroup;
        }

        /// <summary>
        /// Получить иконку внутреннего круга небольшого радиуса
        /// </summary>
        public static System.Windows.Media.Drawing GetInternalСircle(double radius, double softness)
        {
            // Softness shrinks the drawn radius by half its value as a percentage: radius 20 and
            // softness 50 give 20 * (100 - 25) / 100 = 15, softness 0 keeps the full radius, and
            // softness 200 gives 0.
            var softDrawRadius = radius * (100d - softness / 2) / 100; 
            // Outline only: there is no fill brush, and the pen is semi-transparent black (alpha
            // 0x85).
            return new GeometryDrawing()
            {
                Pen = new Pen(new SolidColorBrush(Color.FromArgb(0x85,0,0,0)), 1d),
                Geometry = new EllipseGeometry(new Point(), softDrawRadius, softDrawRadius),
            };
        }

        /// <summary>
        /// Получить иконку среднего круга небольшого радиуса
        /// </summary>
        public static System.Windows.Media.Drawing GetMiddleCircle(double radius)
        {
            // Translucent white fill (alpha 0x4D) with an opaque white 1-unit outline.
            return new GeometryDrawing()
            {
                Brush = new SolidColorBrush(Color.FromArgb(0x4D, 0xFF, 0xFF, 0xFF)),
                Pen = new Pen(new SolidColorBrush(Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF)), 1d),
                Geometry = new EllipseGeometry(new Point(), radius, radius),
            };
        }

        /// <summary>
        /// Получить иконку внешнего круга большого радиуса
        /// </summary>
        public static System.Windows.Media.Drawing GetExternalСircle(double radius)
        {
            // Outline only, drawn with an opaque black 1-unit pen.
            var drawing = new GeometryDrawing()
            {
                Pen = new Pen(new SolidColorBrush(Color.FromArgb(0xFF, 0, 0, 0)), 1d),
                Geometry = new EllipseGeometry(new Point(), radius, radius),
            };

            // Unspecified is the default edge mode, under which edges are antialiased, in contrast
            // to the Aliased mode set on the even plus.
            RenderOptions.SetEdgeMode(drawing, EdgeMode.Unspecified);

            return drawing;
        }

        
        /// <summary>
        /// Creates the brush on the first call and returns that same instance on every later call.
        /// </summary>
        private static Brush GetBorderBrush()
        {
            if (_borderBrushHotspot == null)
            {
                _borderBrushHotspot = new SolidColorBrush(Colors.White);
            }

            return _borderBrushHotspot;
        }

        private static Brush GetForegoundBrush()
        {
            if (_fillBrushHotspot == null)
            {
                _fillBrushHotspot = new SolidColorBrush(Colors.Black);
            }

            return _fillBrushHotspot;
        }

        /// <summary>
        /// Pen defaults to null and the segment is unstroked, so only the fill is drawn; WPF fills
        /// an open figure as if it were closed, so the point lists need not repeat the start point.
        /// </summary>
        private static GeometryDrawing GenerateGeometryDrawing(Point startPoint, IEnumerable<Point> pointCollection, Brush brush, Pen pen = null)
        {
            // The false argument is isStroked, which keeps the polyline itself from being stroked.
            var polyLineSegment = new PolyLineSegment(pointCollection, false);
            var pathSegmentCollection = new PathSegmentCollection(new[] { polyLineSegment });
            var pathFigure = new PathFigure()
            {
                StartPoint = startPoint,
                Segments = pathSegmentCollection
            };
            var pathGeometry = new PathGeometry(new[] { pathFigure });
            var geometryDrawing = new GeometryDrawing(brush, pen, pathGeometry);

            return geometryDrawing;
        }
    }
}
