/*
 * Declares the user32 window-message and window-placement functions along with the structures they
 * marshal. Sequential layout keeps each struct's fields in the order of the native POINT, RECT and
 * WINDOWPLACEMENT. The two constants are the native show-command values for a normal and a
 * minimized window.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Native.Helpers
{
    /// <summary>
    /// The user32 calls for window messages and window placement.
    /// </summary>
    public static class Win32Helper
    {
        public const int SwShowNormal = 1;

        public const int SwShowMinimized = 2;

        [StructLayout(LayoutKind.Sequential)]
        public struct NativePoint
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct NativeRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct WindowPlacement
        {
            /// <summary>
            /// Must be set to the struct's size before GetWindowPlacement or SetWindowPlacement is
            /// called, as WindowBaseHelper does.
            /// </summary>
            public int Length;
            public int Flags;
            public int ShowCmd;
            public NativePoint MinPosition;
            public NativePoint MaxPosition;
            /// <summary>
            /// The window's bounds in its restored state, kept even while it is minimized or
            /// maximized.
            /// </summary>
            public NativeRect NormalPosition;
        }

        /// <summary>
        /// The same string returns the same message id in every process; the function returns 0 on
        /// failure.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int RegisterWindowMessage(string message);

        /// <summary>
        /// Queues the message and returns without waiting for it to be handled.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowPlacement(IntPtr hwnd, ref WindowPlacement placement);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPlacement(IntPtr hwnd, ref WindowPlacement placement);
    }
}
