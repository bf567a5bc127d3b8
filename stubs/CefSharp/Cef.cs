// Stand-in for CefSharp's Cef: starts and stops the Chromium engine. There is no engine here, so
// both only let the program run on.
namespace CefSharp
{
    public static class Cef
    {
        public static void Initialize(CefSettings settings)
        {
        }

        public static void Shutdown()
        {
        }
    }
}
