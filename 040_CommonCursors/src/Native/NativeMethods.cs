/*
 * Platform invoke declarations for the gdi32 and user32 calls that CustomCursor uses to build a
 * cursor from raw pixels and to free the handles afterwards.
 */
using System;
using System.Runtime.InteropServices;
using Common.Cursors.Native.Enums;
using Common.Cursors.Native.Types;

namespace Common.Cursors.Native
{
    /// <summary>
    /// The user32 and gdi32 calls that build a cursor from a bitmap.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDIBSection(IntPtr hdc, ref BITMAPINFO pbmi, DIBColorUsage iUsage, out IntPtr ppvBits, IntPtr hSection, uint dwOffset);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateBitmap(int nWidth, int nHeight, uint cPlanes, uint cBitsPerPel, IntPtr lpvBits);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Returns zero if nothing can be made. With fIcon false, it makes a cursor rather than an
        /// icon.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr CreateIconIndirect(ref ICONINFO piconinfo);

        [DllImport("user32.dll")]
        public static extern bool DestroyIcon(IntPtr hIcon);
    }
}
