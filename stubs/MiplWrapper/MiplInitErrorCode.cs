// Stand-in for the native image engine's start-up outcome.
namespace MiplWrapper
{
    public enum MiplInitErrorCode
    {
        Success
    }
}
