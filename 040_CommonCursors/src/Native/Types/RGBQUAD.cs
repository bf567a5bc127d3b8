/*
 * One colour-table entry in Win32 byte order: blue, green, red, reserved.
 */
namespace Common.Cursors.Native.Types
{
    public struct RGBQUAD
    {
        public byte rgbBlue;
        public byte rgbGreen;
        public byte rgbRed;
        public byte rgbReserved;
    }
}
