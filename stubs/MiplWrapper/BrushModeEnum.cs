// Stand-in for the native image engine's brush modes.
namespace MiplWrapper
{
    public enum BrushModeEnum
    {
        PAINT,
        ERASER
    }
}
