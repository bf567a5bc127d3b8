// Stand-in for the native image engine's texture for the OpenGL view: it holds the pixels it
// would upload.
namespace MiplWrapper
{
    public class MiplGLImage
    {
        internal MiplGLImage(PixelBuffer pixels)
        {
            Pixels = pixels;
        }

        internal PixelBuffer Pixels { get; }
    }
}
