/*
 * Three bytes exposed as Red, Green and Blue. The uint constructor takes bits 16–23, 8–15 and 0–7
 * and drops the top byte, so 0x112233 gives Red 0x11.
 */
namespace Common.Infrastructure.Modes.Types
{
    public struct Int24
    {
        private byte _b0;
        private byte _b1;
        private byte _b2;

        public Int24(uint value)
        {
            _b0 = (byte)(value >> 16);
            _b1 = (byte)(value >> 8);
            _b2 = (byte)(value & 0xFF);
        }

        public Int24(byte r, byte g, byte b)
        {
            _b0 = r;
            _b1 = g;
            _b2 = b;
        }

        public byte Red => _b0;

        public byte Green => _b1;

        public byte Blue => _b2;
    }
}
