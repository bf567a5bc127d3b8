using System;
using System.Globalization;
using System.Windows;
using System.Windows.Interop;
using Common.Settings;

namespace Common.Native.Helpers
{
    /// <summary>
    /// Keeps a window's placement between runs (CommonSettings.MainWindowPlacement) and is the hook
    /// of its window procedure; derived helpers handle their own messages.
    /// </summary>
    public class WindowBaseHelper
    {
        private readonly Window _window;

        public WindowBaseHelper(Window window)
        {
            _window = window;
        }

        /// <summary>
        /// The HwndSourceHook that the window adds once its handle exists.
        /// </summary>
        public IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            HandleWindowsMessage(hwnd, msg, wParam, lParam, ref handled);
            return IntPtr.Zero;
        }

        protected virtual void HandleWindowsMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
        }

        /// <summary>
        /// Restores the placement saved by GetPlacement; a window closed minimized opens normal.
        /// Nothing saved yet leaves the window where it is.
        /// </summary>
        public void SetPlacement()
        {
            string saved = CommonSettings.Instance.MainWindowPlacement;
            if (string.IsNullOrEmpty(saved))
            {
                return;
            }

            string[] parts = saved.Split(',');
            if (parts.Length != 5)
            {
                return;
            }

            var values = new int[5];
            for (int i = 0; i < values.Length; i++)
            {
                if (!int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out values[i]))
                {
                    return;
                }
            }

            var placement = new Win32Helper.WindowPlacement();
            placement.Length = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Win32Helper.WindowPlacement));
            placement.ShowCmd = values[0] == Win32Helper.SwShowMinimized ? Win32Helper.SwShowNormal : values[0];
            placement.NormalPosition = new Win32Helper.NativeRect { Left = values[1], Top = values[2], Right = values[3], Bottom = values[4] };
            Win32Helper.SetWindowPlacement(new WindowInteropHelper(_window).Handle, ref placement);
        }

        /// <summary>
        /// Reads the window's placement (its normal bounds and state) and saves it.
        /// </summary>
        public void GetPlacement()
        {
            var placement = new Win32Helper.WindowPlacement();
            placement.Length = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Win32Helper.WindowPlacement));
            if (!Win32Helper.GetWindowPlacement(new WindowInteropHelper(_window).Handle, ref placement))
            {
                return;
            }

            Win32Helper.NativeRect rect = placement.NormalPosition;
            CommonSettings.Instance.MainWindowPlacement = string.Join(",",
                placement.ShowCmd, rect.Left, rect.Top, rect.Right, rect.Bottom);
        }
    }
}
