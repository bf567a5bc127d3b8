// Stand-in for the native image engine's image handle.
namespace MiplWrapper
{
    public interface IMiplImage
    {
    }
}
