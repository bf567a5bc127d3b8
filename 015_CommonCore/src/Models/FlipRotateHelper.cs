/*
 * Maps images, points and angles between an unrotated source and a flipped or rotated view. For
 * bitmaps, a WPF TransformGroup receives the quarter-turn rotation first and the flips after it,
 * and a frozen TransformedBitmap is built from the group. For points and angles, each method
 * switches on the orientation that info.GetImageOrientation returns and applies one of eight
 * mappings, each paired with an inverse. Points are normalized coordinates from 0 to 1, and angles
 * are in radians.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Models
{
    using Transform = System.Windows.Media.Transform;

    public static class FlipRotateHelper
    {
        /// <summary>
        /// True only for a non-null info with a non-zero rotation or at least one flip; a null info
        /// counts as no change.
        /// </summary>
        public static bool CheckForFlipRotate(FlipRotateInfo info)
        {
            return info != null && (info.Angle != RotationAngle.Rotate0 || info.FlipHorizontal || info.FlipVertical);
        }

        /// <summary>
        /// These four are the orientations whose point mappings below swap the X and Y axes, so
        /// width and height trade places: 800x600 becomes 600x800. Every other orientation returns
        /// the size unchanged.
        /// </summary>
        public static System.Drawing.Size GetSizeBeforeFlipRotate(System.Drawing.Size size, ImageOrientationEnum imageOrientation)
        {
            if (imageOrientation == ImageOrientationEnum.ORIENT_LEFTTOP || imageOrientation == ImageOrientationEnum.ORIENT_RIGHTTOP ||
               imageOrientation == ImageOrientationEnum.ORIENT_RIGHTBOT || imageOrientation == ImageOrientationEnum.ORIENT_LEFTBOT)
            {
                return new System.Drawing.Size(size.Height, size.Width);
            }
            return size;  
        }
        
        /// <summary>
        /// A null source returns null. The info argument is dereferenced without a check, so it
        /// must not be null.
        /// </summary>
        public static BitmapSource ApplyFlipRotateTransform(BitmapSource source, FlipRotateInfo info)
        {
            if (source == null)
                return null;
            
            TransformGroup transformGroup = new TransformGroup();

            // Rotation is added before the flips, and a TransformGroup applies its children in
            // order. For a quarter turn combined with one flip, swapping these two calls would
            // mirror along the other axis.
            AttachAngleTransform(transformGroup, info.Angle);
            AttachFlipTransform(transformGroup, info.FlipVertical, info.FlipHorizontal);
            BitmapSource bitmapSource = ApplyTransform(source, transformGroup);

            // Freezing makes the bitmap read-only and usable from other threads. When no transform
            // was attached, the source itself is returned and is frozen here if it can be.
            if (bitmapSource.CanFreeze)
            {
                bitmapSource.Freeze();
            }
            
            return bitmapSource;
        }

        /// <summary>
        /// The 1 - value terms assume coordinates in the 0 to 1 range. For ORIENT_RIGHTTOP, the
        /// point (0.2, 0.7) maps to (0.7, 0.8). An orientation outside the eight cases returns the
        /// point unchanged.
        /// </summary>
        public static Point ApplyFlipRotateTransformPoint(Point sourcePoint, FlipRotateInfo info)
        {
            switch (info.GetImageOrientation())
            {
                case ImageOrientationEnum.ORIENT_TOPLEFT: /// normal picture rotation
                    return sourcePoint;
                case ImageOrientationEnum.ORIENT_TOPRIGHT: /// flipped horizontal picture rotation
                    return new Point(1 - sourcePoint.X, sourcePoint.Y);
                case ImageOrientationEnum.ORIENT_BOTRIGHT:
                    return new Point(1 - sourcePoint.X, 1 - sourcePoint.Y);
                case ImageOrientationEnum.ORIENT_BOTLEFT:
                    return new Point(sourcePoint.X, 1 - sourcePoint.Y);
                case ImageOrientationEnum.ORIENT_LEFTTOP:
                    return new Point(sourcePoint.Y, sourcePoint.X);
                case ImageOrientationEnum.ORIENT_RIGHTTOP:
                    return new Point(sourcePoint.Y, 1 - sourcePoint.X);
                case ImageOrientationEnum.ORIENT_RIGHTBOT:
                    return new Point(1 - sourcePoint.Y, 1 - sourcePoint.X);
                case ImageOrientationEnum.ORIENT_LEFTBOT:
                    return new Point(1 - sourcePoint.Y, sourcePoint.X);
                default:
                    return sourcePoint;
            }
        }

        /// <summary>
        /// Each case except RIGHTTOP and LEFTBOT reuses the forward formula, because those mappings
        /// are their own inverse. The two exceptions exchange formulas, so under ORIENT_RIGHTTOP
        /// the point (0.7, 0.8) maps back to (1 - 0.8, 0.7) = (0.2, 0.7).
        /// </summary>
        public static Point InvertFlipRotateTransformPoint(Point sourcePoint, FlipRotateInfo info)
        {
            switch (info.GetImageOrientation())
            {
                case ImageOrientationEnum.ORIENT_TOPLEFT: /// normal picture rotation
                    return sourcePoint;
                case ImageOrientationEnum.ORIENT_TOPRIGHT: /// flipped horizontal picture rotation
                    return new Point(1 - sourcePoint.X, sourcePoint.Y);
                case ImageOrientationEnum.ORIENT_BOTRIGHT:
                    return new Point(1 - sourcePoint.X, 1 - sourcePoint.Y);
                case ImageOrientationEnum.ORIENT_BOTLEFT:
                    return new Point(sourcePoint.X, 1 - sourcePoint.Y);
                case ImageOrientationEnum.ORIENT_LEFTTOP:
                    return new Point(sourcePoint.Y, sourcePoint.X);
                case ImageOrientationEnum.ORIENT_RIGHTTOP:
                    return new Point(1 - sourcePoint.Y, sourcePoint.X);
                case ImageOrientationEnum.ORIENT_RIGHTBOT:
                    return new Point(1 - sourcePoint.Y, 1 - sourcePoint.X);
                case ImageOrientationEnum.ORIENT_LEFTBOT:
                    return new Point(sourcePoint.Y, 1 - sourcePoint.X);
                default:
                    return sourcePoint;
            }
        }

        /// <summary>
        /// Produces only the coordinate that InvertFlipRotateTransformPoint would derive from a
        /// mapped X. That value goes to setX, or to setY for the four axis-swapping orientations,
        /// so a caller can update one coordinate without knowing the other. A null setter is
        /// skipped, and an unknown orientation calls neither setter.
        /// </summary>
        public static void InvertFlipRotateTransformX(double x, FlipRotateInfo info, Action<double> setX, Action<double> setY)
        {
            switch (info.GetImageOrientation())
            {
                case ImageOrientationEnum.ORIENT_TOPLEFT: /// normal picture rotation
                    setX?.Invoke(x);
                    break;
                case ImageOrientationEnum.ORIENT_TOPRIGHT: /// flipped horizontal picture rotation
                    setX?.Invoke(1 - x);
                    break;
                case ImageOrientationEnum.ORIENT_BOTRIGHT:
                    setX?.Invoke(1 - x);
                    break;
                case ImageOrientationEnum.ORIENT_BOTLEFT:
                    setX?.Invoke(x);
                    break;
                case ImageOrientationEnum.ORIENT_LEFTTOP:
                    setY?.Invoke(x);
                    break;
                case ImageOrientationEnum.ORIENT_RIGHTTOP:
                    setY?.Invoke(x);
                    break;
                case ImageOrientationEnum.ORIENT_RIGHTBOT:
                    setY?.Invoke(1 - x);
                    break;
                case ImageOrientationEnum.ORIENT_LEFTBOT:
                    setY?.Invoke(1 - x);
                    break;
            }
        }

        /// <summary>
        /// The Y counterpart of InvertFlipRotateTransformX. For the axis-swapping orientations the
        /// result goes to setX; ORIENT_RIGHTTOP, for example, turns y = 0.8 into setX(0.2).
        /// </summary>
        public static void InvertFlipRotateTransformY(double y, FlipRotateInfo info, Action<double> setX, Action<double> setY)
        {
            switch (info.GetImageOrientation())
            {
                case ImageOrientationEnum.ORIENT_TOPLEFT: /// normal picture rotation
                    setY?.Invoke(y);
                    break;
                case ImageOrientationEnum.ORIENT_TOPRIGHT: /// flipped horizontal picture rotation
                    setY?.Invoke(y);
                    break;
                case ImageOrientationEnum.ORIENT_BOTRIGHT:
                    setY?.Invoke(1 - y);
                    break;
                case ImageOrientationEnum.ORIENT_BOTLEFT:
                    setY?.Invoke(1 - y);
                    break;
                case ImageOrientationEnum.ORIENT_LEFTTOP:
                    setX?.Invoke(y);
                    break;
                case ImageOrientationEnum.ORIENT_RIGHTTOP:
                    setX?.Invoke(1 - y);
                    break;
                case ImageOrientationEnum.ORIENT_RIGHTBOT:
                    setX?.Invoke(1 - y);
                    break;
                case ImageOrientationEnum.ORIENT_LEFTBOT:
                    setX?.Invoke(y);
                    break;
            }
        }

        /// <summary>
        /// Only reduces from above: 2π is subtracted until the angle is at most π, so 5π/2 becomes
        /// π/2. Angles at or below -π pass through unchanged.
        /// </summary>
        private static double NormalizeAngle(double angle)
        {
            while (angle > Math.PI)
                angle -= 2 * Math.PI;

            return angle;
        }

        public static double ApplyFlipRotateTransformAngle(double angle, FlipRotateInfo info)
        {
            // Moves a non-positive angle up by 2π: -π/2 becomes 3π/2, and 0 becomes 2π. The two
            // unrotated cases below use the raw angle instead.
            var originalAngle = angle > 0 ? angle : (2 * Math.PI) - Math.Abs(angle);

            var transformedAngle = 0.0;
            // An orientation outside the eight cases leaves the result at 0.0, not at the input
            // angle.
            switch (info.GetImageOrientation())
            {
                case ImageOrientationEnum.ORIENT_TOPLEFT: /// normal picture rotation
                    transformedAngle = angle;
                    break;
                case ImageOrientationEnum.ORIENT_TOPRIGHT: /// flipped horizontal picture rotation
                    transformedAngle = angle * -1;
                    break;
                case ImageOrientationEnum.ORIENT_BOTRIGHT:
                    // Example: an angle of -π/2 gives originalAngle 3π/2; adding π gives 5π/2,
                    // which normalizes to π/2.
                    transformedAngle = NormalizeAngle(originalAngle + Math.PI);
                    break;
                case ImageOrientationEnum.ORIENT_BOTLEFT:
                    transformedAngle = NormalizeAngle(originalAngle + Math.PI) * -1;
                    break;
                case ImageOrientationEnum.ORIENT_LEFTTOP:
                    transformedAngle = NormalizeAngle(originalAngle + Math.PI / 2) * -1;
                    break;
                case ImageOrientationEnum.ORIENT_RIGHTTOP:
                    transformedAngle = NormalizeAngle(originalAngle + 3 * Math.PI / 2);
                    break;
                case ImageOrientationEnum.ORIENT_RIGHTBOT:
                    transformedAngle = NormalizeAngle(originalAngle + 3 * Math.PI / 2) * -1;
                    break;
                case ImageOrientationEnum.ORIENT_LEFTBOT:
                    transformedAngle = NormalizeAngle(originalAngle + Math.PI / 2);
                    break;
            }

            return transformedAngle;
        }

        /// <summary>
        /// Each case matches the forward method except RIGHTTOP and LEFTBOT, whose π/2 and 3π/2
        /// offsets are exchanged. For ORIENT_RIGHTTOP, 0.3 maps forward to 0.3 + 3π/2 ≈ 5.012,
        /// which normalizes to ≈ -1.271. Here -1.271 becomes 2π - 1.271 ≈ 5.012; adding π/2 gives ≈
        /// 6.583, which normalizes back to 0.3.
        /// </summary>
        public static double InvertFlipRotateTransformAngle(double angle, FlipRotateInfo info)
        {
            double originalAngle = angle > 0 ? angle : (2 * Math.PI) - Math.Abs(angle);
            double sourceAngle = 0.0;
            switch (info.GetImageOrientation())
            {
                case ImageOrientationEnum.ORIENT_TOPLEFT: /// normal picture rotation
                    sourceAngle = angle;
                    break;
                case ImageOrientationEnum.ORIENT_TOPRIGHT: /// flipped horizontal picture rotation
                    sourceAngle = angle * -1;
                    break;
                case ImageOrientationEnum.ORIENT_BOTRIGHT:
                    sourceAngle = NormalizeAngle(originalAngle + Math.PI);
                    break;
                case ImageOrientationEnum.ORIENT_BOTLEFT:
                    sourceAngle = NormalizeAngle(originalAngle + Math.PI) * -1;
                    break;
                case ImageOrientationEnum.ORIENT_LEFTTOP:
                    sourceAngle = NormalizeAngle(originalAngle + Math.PI / 2) * -1;
                    break;
                case ImageOrientationEnum.ORIENT_RIGHTTOP:
                    sourceAngle = NormalizeAngle(originalAngle + Math.PI / 2);
                    break;
                case ImageOrientationEnum.ORIENT_RIGHTBOT:
                    sourceAngle = NormalizeAngle(originalAngle + 3 * Math.PI / 2) * -1;
                    break;
                case ImageOrientationEnum.ORIENT_LEFTBOT:
                    sourceAngle = NormalizeAngle(originalAngle + 3 * Math.PI / 2);
                    break;
            }

            return sourceAngle;
        }

        #region Helpers

        /// <summary>
        /// With both flips set, the two scales combine into a half turn, and their order does not
        /// change the result.
        /// </summary>
        private static void AttachFlipTransform(TransformGroup groupTransform, bool flipVertical, bool flipHorizontal)
        {
            if (flipHorizontal)
            {
                Transform transform = new ScaleTransform(-1, 1);
                groupTransform.Children.Add(transform);
            }

            if (flipVertical)
            {
                Transform transform = new ScaleTransform(1, -1);
                groupTransform.Children.Add(transform);
            }
        }

        /// <summary>
        /// Rotate0, or any value not listed, adds no child, so with no flips either, ApplyTransform
        /// returns the source as it is. Angles are given to RotateTransform in degrees.
        /// </summary>
        private static void AttachAngleTransform(TransformGroup groupTransform, RotationAngle angle)
        {
            Transform transform = null;

            switch (angle)
            {
                case RotationAngle.Rotate90:
                    transform = new RotateTransform(90);
                    break;
                case RotationAngle.Rotate180:
                    transform = new RotateTransform(180);
                    break;
                case RotationAngle.Rotate270:
                    transform = new RotateTransform(270);
                    break;
            }
            if (transform != null)
            {
                groupTransform.Children.Add(transform);
            }
        }

        /// <summary>
        /// Wraps the source in a TransformedBitmap that applies the whole group.
        /// </summary>
        static BitmapSource Transform(BitmapSource source, Transform transform)
        {
            return new TransformedBitmap(source, transform); ;
        }

        /// <summary>
        /// The caller freezes the result where it can be frozen.
        /// </summary>
        private static BitmapSource ApplyTransform(BitmapSource source, TransformGroup transform)
        {
            // An empty group, meaning no rotation and no flip, returns the source object itself
            // instead of wrapping it.
            if (transform.Children.Count > 0)
            {
                return Transform(source, transform);
            }
            return source;
        }

        #endregion // Helpers
    }
}
