using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Media;
using MiplWrapper;

namespace Common.Native.Models
{
    /// <summary>
    /// The display the program runs on.
    /// </summary>
    public static class MonitorInfo
    {
        private static double? _dpi;

        public static System.Drawing.Size CurrentResolution => Screen.PrimaryScreen.Bounds.Size;

        /// <summary>
        /// The DPI that WPF lays out at scale 1.
        /// </summary>
        public static double DefaultDpi => 96d;

        /// <summary>
        /// Device pixels per layout unit: 1 at 96 DPI, 2 at 192 DPI.
        /// </summary>
        public static double ScaleDpi => Dpi / DefaultDpi;

        /// <summary>
        /// The DPI of the display; read from the system until a window reports its own.
        /// </summary>
        public static double Dpi
        {
            get
            {
                if (!_dpi.HasValue)
                {
                    using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                    {
                        _dpi = graphics.DpiX;
                    }
                }

                return _dpi.Value;
            }
            set => _dpi = value;
        }

        /// <summary>
        /// The colour profile of the display; null while none is known, and images are then
        /// shown unconverted.
        /// </summary>
        public static ColorContext ColorContext { get; set; }

        /// <summary>
        /// The display's colour profile in the form the image engine takes.
        /// </summary>
        public static MiplColorProfile MiplColorProfile { get; set; } = new MiplColorProfile();
    }
}
