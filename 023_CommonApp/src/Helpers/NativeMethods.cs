/*
 * Registers the activation message by name once, in a static field, and posts it to every
 * top-level window.
 */
using Common.Native.Helpers;

namespace Common.App.Helpers
{
    public static class NativeMethods
    {
        public static readonly int ActivateWindowMessage = Win32Helper.RegisterWindowMessage(
            "Activate_DAM_Window_Message");

        public static void PostActivateWindowMessage()
        {
            // 0xFFFF is the Win32 broadcast handle, and both message parameters are zero.
            Win32Helper.PostMessage(
                new System.IntPtr(0xFFFF),
                ActivateWindowMessage,
                System.IntPtr.Zero,
                System.IntPtr.Zero
            );
        }
    }
}
