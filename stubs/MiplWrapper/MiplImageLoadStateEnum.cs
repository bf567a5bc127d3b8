// Stand-in for the native image engine's load progress of an image.
namespace MiplWrapper
{
    public enum MiplImageLoadStateEnum
    {
        Error,
        Thumbnail,
        Quarter,
        Full
    }
}
