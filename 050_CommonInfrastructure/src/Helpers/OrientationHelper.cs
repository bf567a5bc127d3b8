using MiplWrapper;

namespace Common.Infrastructure.Helpers
{
    /// <summary>
    /// Turns and flips applied on top of an EXIF orientation. Each orientation is read as a
    /// horizontal flip (or none) followed by a number of clockwise quarter turns.
    /// </summary>
    public static class OrientationHelper
    {
        // Index: quarter turns + 4 * flipped.
        private static readonly ImageOrientationEnum[] Orientations =
        {
            ImageOrientationEnum.ORIENT_TOPLEFT,
            ImageOrientationEnum.ORIENT_RIGHTTOP,
            ImageOrientationEnum.ORIENT_BOTRIGHT,
            ImageOrientationEnum.ORIENT_LEFTBOT,
            ImageOrientationEnum.ORIENT_TOPRIGHT,
            ImageOrientationEnum.ORIENT_RIGHTBOT,
            ImageOrientationEnum.ORIENT_BOTLEFT,
            ImageOrientationEnum.ORIENT_LEFTTOP
        };

        public static ImageOrientationEnum GetNextOrientationClockwise(ImageOrientationEnum orientation)
        {
            Split(orientation, out var turns, out var flipped);
            return Join(turns + 1, flipped);
        }

        public static ImageOrientationEnum GetNextOrientationCounterClockwise(ImageOrientationEnum orientation)
        {
            Split(orientation, out var turns, out var flipped);
            return Join(turns + 3, flipped);
        }

        public static ImageOrientationEnum GetFlipHorizontalValue(ImageOrientationEnum orientation)
        {
            // A mirror after the turns equals the mirror first with the turns reversed.
            Split(orientation, out var turns, out var flipped);
            return Join(4 - turns, !flipped);
        }

        public static ImageOrientationEnum GetFlipVerticalValue(ImageOrientationEnum orientation)
        {
            // A vertical flip is a horizontal flip followed by a half turn.
            Split(orientation, out var turns, out var flipped);
            return Join(6 - turns, !flipped);
        }

        private static void Split(ImageOrientationEnum orientation, out int turns, out bool flipped)
        {
            var index = System.Array.IndexOf(Orientations, orientation);
            if (index < 0)
            {
                index = 0;
            }

            turns = index % 4;
            flipped = index >= 4;
        }

        private static ImageOrientationEnum Join(int turns, bool flipped)
        {
            return Orientations[turns % 4 + (flipped ? 4 : 0)];
        }
    }
}
