// Stand-in for the native image engine's render processor, which the program only passes around
// and copies through its ProcessorWrapper.
namespace MiplWrapper
{
    public class MiplImageProcessor
    {
    }
}
