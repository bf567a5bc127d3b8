// Stand-in for the native image engine's choice of pixels shown in the preview overlay.
namespace MiplWrapper
{
    public enum OverlayPixelsTypeEnum
    {
        None,
        All
    }
}
