// Stand-in for the native image engine's colour profile of the monitor. The stand-in does no
// colour management.
namespace MiplWrapper
{
    public class MiplColorProfile
    {
    }
}
