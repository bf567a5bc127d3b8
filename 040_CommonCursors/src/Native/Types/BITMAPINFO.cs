/*
 * Mirrors the Win32 BITMAPINFO layout: a header followed by a one-entry inline colour table.
 */
using System.Runtime.InteropServices;

namespace Common.Cursors.Native.Types
{
    internal struct BITMAPINFO
    {
        public BITMAPINFOHEADER bmiHeader;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1, ArraySubType = UnmanagedType.Struct)]
        public RGBQUAD[] bmiColors;
    }
}
