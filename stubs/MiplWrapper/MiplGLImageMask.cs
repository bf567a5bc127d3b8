// Stand-in for the native image engine's mask texture for the OpenGL view.
namespace MiplWrapper
{
    public class MiplGLImageMask
    {
    }
}
