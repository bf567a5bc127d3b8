// Stand-in for the native image engine's colour sample under the picker.
namespace MiplWrapper
{
    public class ColorData
    {
    }
}
