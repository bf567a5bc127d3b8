// Stand-in for the native image engine's start-up and shut-down. The stand-in holds no native
// state, so there is nothing to set up or release.
namespace MiplWrapper
{
    public static class MiplInit
    {
        public static MiplInitErrorCode Initialize(MiplContext context, string appDataPath)
        {
            return MiplInitErrorCode.Success;
        }

        public static void TearDown()
        {
        }
    }
}
