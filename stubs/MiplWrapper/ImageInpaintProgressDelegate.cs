// Stand-in for the native image engine's inpaint progress callback.
namespace MiplWrapper
{
    public delegate void ImageInpaintProgressDelegate(int progress);
}
