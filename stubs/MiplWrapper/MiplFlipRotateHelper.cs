// Stand-in for the native image engine's orientation geometry. The orientations are the EXIF ones:
// the stored image is shown mirrored (2), turned 180 degrees (3), flipped (4), transposed (5),
// turned 90 degrees clockwise (6), transversed (7) or turned 90 degrees counter-clockwise (8).
using System.Drawing;

namespace MiplWrapper
{
    public static class MiplFlipRotateHelper
    {
        /// <summary>
        /// The shown size of a stored size: the sides swap for the orientations that turn by 90
        /// degrees. Swapping is its own inverse, so this also maps a shown size back.
        /// </summary>
        public static Size GetFlipRotateSize(Size size, ImageOrientationEnum orientation)
        {
            return IsTurned(orientation) ? new Size(size.Height, size.Width) : size;
        }

        /// <summary>
        /// Maps a point of the stored image (of imageSize) to where it is shown.
        /// </summary>
        public static Point GetVisualPoint(Point point, Size imageSize, ImageOrientationEnum orientation)
        {
            return ToShown(point, imageSize, orientation);
        }

        /// <summary>
        /// Maps a point where it is shown back into the stored image (of imageSize). The quarter
        /// turns undo each other; every other orientation is its own inverse on the shown size.
        /// </summary>
        public static Point GetFlipRotatePoint(Point point, Size imageSize, ImageOrientationEnum orientation)
        {
            var shownSize = GetFlipRotateSize(imageSize, orientation);
            switch (orientation)
            {
                case ImageOrientationEnum.ORIENT_RIGHTTOP:
                    return ToShown(point, shownSize, ImageOrientationEnum.ORIENT_LEFTBOT);
                case ImageOrientationEnum.ORIENT_LEFTBOT:
                    return ToShown(point, shownSize, ImageOrientationEnum.ORIENT_RIGHTTOP);
                default:
                    return ToShown(point, shownSize, orientation);
            }
        }

        /// <summary>
        /// Maps a rectangle of the stored image to where it is shown, for a shown image of the
        /// given size.
        /// </summary>
        public static Rectangle GeVisualUpdateRect(Rectangle rect, Size size, ImageOrientationEnum orientation)
        {
            var storedSize = GetFlipRotateSize(size, orientation);
            var first = ToShown(rect.Location, storedSize, orientation);
            var second = ToShown(new Point(rect.Right, rect.Bottom), storedSize, orientation);
            return Rectangle.FromLTRB(System.Math.Min(first.X, second.X), System.Math.Min(first.Y, second.Y),
                System.Math.Max(first.X, second.X), System.Math.Max(first.Y, second.Y));
        }

        private static bool IsTurned(ImageOrientationEnum orientation)
        {
            return orientation >= ImageOrientationEnum.ORIENT_LEFTTOP;
        }

        private static Point ToShown(Point point, Size storedSize, ImageOrientationEnum orientation)
        {
            int width = storedSize.Width;
            int height = storedSize.Height;
            switch (orientation)
            {
                case ImageOrientationEnum.ORIENT_TOPRIGHT:
                    return new Point(width - point.X, point.Y);
                case ImageOrientationEnum.ORIENT_BOTRIGHT:
                    return new Point(width - point.X, height - point.Y);
                case ImageOrientationEnum.ORIENT_BOTLEFT:
                    return new Point(point.X, height - point.Y);
                case ImageOrientationEnum.ORIENT_LEFTTOP:
                    return new Point(point.Y, point.X);
                case ImageOrientationEnum.ORIENT_RIGHTTOP:
                    return new Point(height - point.Y, point.X);
                case ImageOrientationEnum.ORIENT_RIGHTBOT:
                    return new Point(height - point.Y, width - point.X);
                case ImageOrientationEnum.ORIENT_LEFTBOT:
                    return new Point(point.Y, width - point.X);
                default:
                    return point;
            }
        }
    }
}
