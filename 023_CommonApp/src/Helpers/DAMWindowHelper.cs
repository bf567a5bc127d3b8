/*
 * Brings its window to the front when the activation message from NativeMethods arrives: a
 * minimized window is restored, then shown and activated, and the message is marked handled. Every
 * other message is passed to the base helper.
 */
using System;
using System.Windows;
using Common.Native.Helpers;

namespace Common.App.Helpers
{
    public class DAMWindowHelper : WindowBaseHelper
    {
        private readonly Window _window;
        public DAMWindowHelper(Window window) : base(window)
        {
            _window = window;
        }

        protected override void HandleWindowsMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == NativeMethods.ActivateWindowMessage)
            {
                ActivateMainWindow();
                handled = true;
            }
            else
            {
                base.HandleWindowsMessage(hwnd, msg, wParam, lParam, ref handled);
            }
        }

        private void ActivateMainWindow()
        {
            if (_window.WindowState == WindowState.Minimized)
            {
                _window.WindowState = WindowState.Normal;
            }

            // Show runs before Activate so that a hidden window, not only a minimized one, becomes
            // visible first.
            _window.Show();
            _window.Activate();
        }
    }
}
