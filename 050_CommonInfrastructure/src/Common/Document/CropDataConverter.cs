using System.Drawing;

namespace Common.Infrastructure.Common.Document
{
    /// <summary>
    /// Converts crop geometry between the program and the saved document. The document keeps the
    /// crop rectangle with its origin at the bottom left of the image and the rotation turning the
    /// other way; the program uses a top-left origin. Each conversion is its own inverse.
    /// </summary>
    public static class CropDataConverter
    {
        public static double AngleConvertToDocument(double cropAngle)
        {
            return -cropAngle;
        }

        public static double AngleConvertFromDocument(double documentAngle)
        {
            return -documentAngle;
        }

        /// <summary>
        /// The crop is stored unrotated, so the angle does not move its corner.
        /// </summary>
        public static Point CropLocationToDocument(double cropAngle, Point cropLocation, Size imageSize, Size cropSize)
        {
            return new Point(cropLocation.X, imageSize.Height - cropLocation.Y - cropSize.Height);
        }

        public static Point CropLocationFromDocument(double documentAngle, Point documentLocation, Size imageSize, Size cropSize)
        {
            return new Point(documentLocation.X, imageSize.Height - documentLocation.Y - cropSize.Height);
        }

        public static Point GetCenterCrop(Size cropSize, Point cropLocation)
        {
            return new Point(cropLocation.X + cropSize.Width / 2, cropLocation.Y + cropSize.Height / 2);
        }
    }
}
