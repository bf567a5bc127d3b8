// Stand-in for the native image engine's inpaint (erase) methods.
namespace MiplWrapper
{
    public enum ImageInpaintMethodEnum
    {
        L3
    }
}
