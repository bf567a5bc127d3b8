// Stand-in for the native image engine's product context chosen at start-up.
namespace MiplWrapper
{
    public enum MiplContext
    {
        ContextLumaRefine
    }
}
