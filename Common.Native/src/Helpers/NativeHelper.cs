/*
 * A lazily created singleton that asks user32 for the text a WPF key produces. It converts the key
 * to a virtual key and a scan code. It then reads the whole keyboard state, including modifiers
 * such as Shift, and lets ToUnicode apply the active layout.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Input;

namespace Common.Native.Helpers
{
    /// <summary>
    /// Calls into user32 for what WPF does not give.
    /// </summary>
    public class NativeHelper
    {
        private static readonly Lazy<NativeHelper> _instance = new Lazy<NativeHelper>(() => new NativeHelper());

        public static NativeHelper Instance => _instance.Value;

        /// <summary>
        /// The text a key gives with the current keyboard layout and modifier state.
        /// </summary>
        public string GetCharFromKey(Key key)
        {
            var virtualKey = (uint)KeyInterop.VirtualKeyFromKey(key);
            // GetKeyboardState fills one byte for each of the 256 virtual keys.
            var keyboardState = new byte[256];
            GetKeyboardState(keyboardState);
            // Map type 0 turns a virtual key into a scan code.
            var scanCode = MapVirtualKey(virtualKey, 0);
            var buffer = new StringBuilder(2);
            // The buffer holds up to two UTF-16 units. ToUnicode returns the number written, 0
            // when the key gives no text, or a negative value for a dead key.
            var result = ToUnicode(virtualKey, scanCode, keyboardState, buffer, buffer.Capacity, 0);

            // Both zero and negative results give an empty string.
            return result > 0 ? buffer.ToString(0, result) : string.Empty;
        }

        [DllImport("user32.dll")]
        private static extern bool GetKeyboardState(byte[] lpKeyState);

        [DllImport("user32.dll")]
        private static extern uint MapVirtualKey(uint uCode, uint uMapType);

        [DllImport("user32.dll")]
        private static extern int ToUnicode(uint wVirtKey, uint wScanCode, byte[] lpKeyState,
            [Out, MarshalAs(UnmanagedType.LPWStr, SizeParamIndex = 4)] StringBuilder pwszBuff, int cchBuff, uint wFlags);
    }
}
