using MiplWrapper;

namespace Common.LoadImage.Models
{
    /// <summary>
    /// The conversion hook the program hands to the image engine with each image it builds. The
    /// engine (MiplWrapper) converts its pixel buffers itself and asks nothing of the hook.
    /// </summary>
    public class ConvertImageHelper : IConvertImageHelper
    {
    }
}
