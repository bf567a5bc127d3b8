// Stand-in for the native image engine's ways of fitting an image layer into the document.
namespace MiplWrapper
{
    public enum ImageMappingModes
    {
        Stretch,
        Fill,
        Fit,
        ScaleToFit,
        NoAdjustment
    }
}
