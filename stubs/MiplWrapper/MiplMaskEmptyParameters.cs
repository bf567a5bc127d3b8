// Stand-in for the native image engine's answer on whether a layer mask is empty.
namespace MiplWrapper
{
    public class MiplMaskEmptyParameters
    {
    }
}
