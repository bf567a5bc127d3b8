// Stand-in for SharpGL.WPF's OpenGLContext: the shared OpenGL render context. No OpenGL renderer can
// be had here, so it holds no context and draws nothing; the code only creates it and keeps it.
namespace SharpGL.WPF
{
    public class OpenGLContext
    {
    }
}
