// Stand-in for the native image engine's orientation values (the EXIF orientations 1 to 8).
namespace MiplWrapper
{
    public enum ImageOrientationEnum
    {
        ORIENT_TOPLEFT = 1,
        ORIENT_TOPRIGHT = 2,
        ORIENT_BOTRIGHT = 3,
        ORIENT_BOTLEFT = 4,
        ORIENT_LEFTTOP = 5,
        ORIENT_RIGHTTOP = 6,
        ORIENT_RIGHTBOT = 7,
        ORIENT_LEFTBOT = 8
    }
}
