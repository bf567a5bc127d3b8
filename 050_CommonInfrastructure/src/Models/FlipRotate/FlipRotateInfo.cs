/*
 * Tracks an image's orientation as a rotation angle plus vertical and horizontal flip flags, and
 * converts it to and from ImageOrientationEnum. Rotate and flip operations encode the current
 * state as an orientation, ask OrientationHelper for the next one, and decode that back into angle
 * and flags, so after any such operation the stored angle is Rotate0 or Rotate90. Each change
 * gives State a new Guid, so a changed Guid marks a change. FlipRotateDiff records the latest
 * operation as the orientation that describes that single step.
 */
using System;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Helpers;
using MiplWrapper;

namespace Common.Infrastructure.Models.FlipRotate
{
    public class FlipRotateInfo
    {
        public FlipRotateInfo()
        {
            Init();
            InfoChanged();
        }

        public FlipRotateInfo(RotationAngle angle, bool flipVertical, bool flipHorizontal)
        {
            // The angle is stored as given, so Rotate180 or Rotate270 can be held here, unlike
            // after SetFlipRotateInfo.
            Angle = angle;
            FlipVertical = flipVertical;
            FlipHorizontal = flipHorizontal;
            FlipRotateDiff = ImageOrientationEnum.ORIENT_TOPLEFT;
            InfoChanged();
        }

        public FlipRotateInfo(ImageOrientationEnum imageOrientation)
        {
            // FlipRotateDiff is not assigned on this path, so it keeps the enum's default value;
            // SetFlipRotateInfo gives State a new Guid.
            SetFlipRotateInfo(imageOrientation);
        }

        /// <summary>
        /// The orientation of the last single step: identity after the first two constructors, then
        /// the step applied by the latest rotate or flip call.
        /// </summary>
        public ImageOrientationEnum FlipRotateDiff { get; private set; }

        public RotationAngle Angle { get; private set; }
        public bool FlipVertical { get; private set; }

        public bool FlipHorizontal { get; private set; }

        /// <summary>
        /// A new Guid on every change made through this class; SetFlipRotateInfo(FlipRotateInfo)
        /// copies the other instance's value instead.
        /// </summary>
        public Guid State { get; private set; }

        public ImageOrientationEnum GetImageOrientation()
        {
            return GetImageOrientation(Angle, FlipVertical, FlipHorizontal);
        }

        public static ImageOrientationEnum GetImageOrientation(RotationAngle angle, bool flipVertical,
            bool flipHorizontal)
        {
            // The four angles with two flags cover the same eight orientations, so different
            // inputs can give one result: Rotate180 with no flips gives ORIENT_BOTRIGHT, the same
            // as Rotate0 with both flips.
            switch (angle)
            {
                case RotationAngle.Rotate0:
                    if (flipVertical && flipHorizontal) return ImageOrientationEnum.ORIENT_BOTRIGHT;

                    if (!flipVertical && flipHorizontal) return ImageOrientationEnum.ORIENT_TOPRIGHT;

                    if (flipVertical && !flipHorizontal) return ImageOrientationEnum.ORIENT_BOTLEFT;

                    return ImageOrientationEnum.ORIENT_TOPLEFT;
                case RotationAngle.Rotate90:
                    if (flipVertical && flipHorizontal) return ImageOrientationEnum.ORIENT_LEFTBOT;

                    if (!flipVertical && flipHorizontal) return ImageOrientationEnum.ORIENT_LEFTTOP;

                    if (flipVertical && !flipHorizontal) return ImageOrientationEnum.ORIENT_RIGHTBOT;

                    return ImageOrientationEnum.ORIENT_RIGHTTOP;
                case RotationAngle.Rotate180:
                    if (flipVertical && flipHorizontal) return ImageOrientationEnum.ORIENT_TOPLEFT;

                    if (!flipVertical && flipHorizontal) return ImageOrientationEnum.ORIENT_BOTLEFT;

                    if (flipVertical && !flipHorizontal) return ImageOrientationEnum.ORIENT_TOPRIGHT;

                    return ImageOrientationEnum.ORIENT_BOTRIGHT;
                case RotationAngle.Rotate270:
                    if (flipVertical && flipHorizontal) return ImageOrientationEnum.ORIENT_RIGHTTOP;

                    if (!flipVertical && flipHorizontal) return ImageOrientationEnum.ORIENT_RIGHTBOT;

                    if (flipVertical && !flipHorizontal) return ImageOrientationEnum.ORIENT_LEFTTOP;

                    return ImageOrientationEnum.ORIENT_LEFTBOT;
                // Any angle outside the four listed values falls back to the identity orientation.
                default:
                    return ImageOrientationEnum.ORIENT_TOPLEFT;
            }
        }

        public void SetFlipRotateInfo(FlipRotateInfo flipRotateInfo)
        {
            // Copies angle, flags and State but not FlipRotateDiff; a null argument throws
            // NullReferenceException.
            Angle = flipRotateInfo.Angle;
            FlipVertical = flipRotateInfo.FlipVertical;
            FlipHorizontal = flipRotateInfo.FlipHorizontal;
            State = flipRotateInfo.State;
        }

        public void SetFlipRotateInfo(ImageOrientationEnum imageOrientation)
        {
            var angle = RotationAngle.Rotate0;
            var flipVertical = false;
            var flipHorizontal = false;
            // Decoding yields only Rotate0 or Rotate90, and an orientation not listed keeps the
            // identity defaults. Example: ORIENT_LEFTBOT, which Rotate270 without flips encodes,
            // decodes to Rotate90 with both flips, the same orientation.
            switch (imageOrientation)
            {
                case ImageOrientationEnum.ORIENT_TOPLEFT:
                    angle = RotationAngle.Rotate0;
                    flipVertical = false;
                    flipHorizontal = false;
                    break;
                case ImageOrientationEnum.ORIENT_TOPRIGHT:
                    angle = RotationAngle.Rotate0;
                    flipVertical = false;
                    flipHorizontal = true;
                    break;
                case ImageOrientationEnum.ORIENT_BOTRIGHT:
                    angle = RotationAngle.Rotate0;
                    flipVertical = true;
                    flipHorizontal = true;
                    break;
                case ImageOrientationEnum.ORIENT_BOTLEFT:
                    angle = RotationAngle.Rotate0;
                    flipVertical = true;
                    flipHorizontal = false;
                    break;
                case ImageOrientationEnum.ORIENT_LEFTTOP:
                    angle = RotationAngle.Rotate90;
                    flipVertical = false;
                    flipHorizontal = true;
                    break;
                case ImageOrientationEnum.ORIENT_RIGHTTOP:
                    angle = RotationAngle.Rotate90;
                    flipVertical = false;
                    flipHorizontal = false;
                    break;
                case ImageOrientationEnum.ORIENT_RIGHTBOT:
                    angle = RotationAngle.Rotate90;
                    flipVertical = true;
                    flipHorizontal = false;
                    break;
                case ImageOrientationEnum.ORIENT_LEFTBOT:
                    angle = RotationAngle.Rotate90;
                    flipVertical = true;
                    flipHorizontal = true;
                    break;
            }

            Angle = angle;
            FlipVertical = flipVertical;
            FlipHorizontal = flipHorizontal;
            // A new Guid is assigned even when the orientation did not change.
            State = Guid.NewGuid();
        }

        public void RotateImageCW()
        {
            RotateOriginalImageCW();
        }

        public void RotateImageCCW()
        {
            RotateOriginalImageCCW();
        }

        public float GetAngleInDegrees()
        {
            switch (Angle)
            {
                case RotationAngle.Rotate0:
                    return 0;
                case RotationAngle.Rotate90:
                    return 90;
                case RotationAngle.Rotate180:
                    return 180;
                // Any angle other than the first three, including unknown values, reports 270.
                case RotationAngle.Rotate270:
                default:
                    return 270;
            }
        }

        private void Init()
        {
            Angle = RotationAngle.Rotate0;
            FlipVertical = false;
            FlipHorizontal = false;
            FlipRotateDiff = ImageOrientationEnum.ORIENT_TOPLEFT;
        }

        private void InfoChanged()
        {
            State = Guid.NewGuid();
        }

        private void RotateOriginalImageCW()
        {
            // ORIENT_RIGHTTOP is what Rotate90 without flips encodes, so FlipRotateDiff holds the
            // single step of that turn. The steps below use ORIENT_LEFTBOT (Rotate270),
            // ORIENT_TOPRIGHT (horizontal flip) and ORIENT_BOTLEFT (vertical flip) the same way.
            FlipRotateDiff = ImageOrientationEnum.ORIENT_RIGHTTOP;
            // The current state is encoded first, then the helper's answer is decoded back;
            // SetFlipRotateInfo already renews State, and InfoChanged replaces it once more.
            var next = OrientationHelper.GetNextOrientationClockwise(GetImageOrientation());
            SetFlipRotateInfo(next);
            InfoChanged();
        }

        private void RotateOriginalImageCCW()
        {
            FlipRotateDiff = ImageOrientationEnum.ORIENT_LEFTBOT;
            var next = OrientationHelper.GetNextOrientationCounterClockwise(GetImageOrientation());
            SetFlipRotateInfo(next);
            InfoChanged();
        }

        public void FlipImageHorizontal()
        {
            FlipRotateDiff = ImageOrientationEnum.ORIENT_TOPRIGHT;
            var next = OrientationHelper.GetFlipHorizontalValue(GetImageOrientation());
            SetFlipRotateInfo(next);
            InfoChanged();
        }

        public void FlipImageVertical()
        {
            FlipRotateDiff = ImageOrientationEnum.ORIENT_BOTLEFT;
            var next = OrientationHelper.GetFlipVerticalValue(GetImageOrientation());
            SetFlipRotateInfo(next);
            InfoChanged();
        }
    }
}
