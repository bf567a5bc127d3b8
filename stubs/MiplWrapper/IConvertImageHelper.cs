// Stand-in for the native image engine's image conversion hook, which the program implements and
// hands to the engine. The stand-in converts its pixel buffers itself and calls nothing on it.
namespace MiplWrapper
{
    public interface IConvertImageHelper
    {
    }
}
