/*
 * Turns a WPF drawing into a native cursor. The drawing is rendered at 96 dpi into a 32-bit BGRA
 * bitmap sized to its bounds, and the pixels are copied into a device-independent bitmap.
 * CreateIconIndirect combines that bitmap and a 1-bit mask into a cursor, whose handle is wrapped
 * so that DestroyIcon runs when it is released. Both GDI bitmaps are deleted once the cursor has
 * been made.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Cursors.Native;
using Common.Cursors.Native.Enums;
using Common.Cursors.Native.Types;
using Microsoft.Win32.SafeHandles;

namespace Common.Cursors.Management
{
    /// <summary>
    /// Makes a cursor from a drawing whose origin marks the hot spot.
    /// </summary>
    public static class CustomCursor
    {
        /// <summary>
        /// The hot spot is in drawing coordinates and defaults to (0, 0), the drawing's origin.
        /// </summary>
        public static Cursor CreateCursorFromDrawing(Drawing drawing, Point hotspot = default)
        {
            var bounds = drawing.Bounds;
            // An empty drawing, or one less than a unit wide or high, gets the arrow cursor
            // instead.
            if (bounds.IsEmpty || bounds.Width < 1 || bounds.Height < 1)
            {
                return System.Windows.Input.Cursors.Arrow;
            }

            // Rounds up so that no edge is cut: a width of 20.4 gives 21 pixels.
            var width = (int)Math.Ceiling(bounds.Width);
            var height = (int)Math.Ceiling(bounds.Height);
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                // Moves the bounds' top-left corner to (0, 0), so parts at negative coordinates
                // still land inside the bitmap.
                context.PushTransform(new TranslateTransform(-bounds.X, -bounds.Y));
                context.DrawDrawing(drawing);
            }

            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            // Four bytes per pixel, in blue, green, red, alpha order, with rows packed at width *
            // 4.
            var pixels = new byte[width * height * 4];
            bitmap.CopyPixels(pixels, width * 4, 0);

            // Converts the hot spot to bitmap pixels and truncates. With bounds starting at -10.5
            // and the default hot spot, 0 - (-10.5) = 10.5 becomes 10.
            return CreateCursor(pixels, width, height, (int)(hotspot.X - bounds.X), (int)(hotspot.Y - bounds.Y));
        }

        private static Cursor CreateCursor(byte[] pixels, int width, int height, int hotspotX, int hotspotY)
        {
            var header = new BITMAPINFOHEADER
            {
                biSize = (uint)Marshal.SizeOf(typeof(BITMAPINFOHEADER)),
                biWidth = width,
                // A negative height makes the rows run from the top down, as WPF copies them.
                biHeight = -height,
                biPlanes = 1,
                biBitCount = 32,
                biCompression = BitmapCompressionMode.BI_RGB
            };
            var info = new BITMAPINFO { bmiHeader = header, bmiColors = new RGBQUAD[1] };

            var colorBitmap = NativeMethods.CreateDIBSection(IntPtr.Zero, ref info, DIBColorUsage.DIB_RGB_COLORS, out var bits, IntPtr.Zero, 0);
            var maskBitmap = NativeMethods.CreateBitmap(width, height, 1, 1, IntPtr.Zero);
            try
            {
                Marshal.Copy(pixels, 0, bits, pixels.Length);
                var iconInfo = new ICONINFO
                {
                    fIcon = false,
                    xHotspot = Math.Max(0, Math.Min(width - 1, hotspotX)),
                    yHotspot = Math.Max(0, Math.Min(height - 1, hotspotY)),
                    hbmMask = maskBitmap,
                    hbmColor = colorBitmap
                };

                var handle = NativeMethods.CreateIconIndirect(ref iconInfo);
                return CursorInteropHelper.Create(new CursorSafeHandle(handle));
            }
            finally
            {
                // CreateIconIndirect keeps its own copies of the bitmaps, so both are deleted here
                // whether or not it succeeded.
                NativeMethods.DeleteObject(colorBitmap);
                NativeMethods.DeleteObject(maskBitmap);
            }
        }

        private sealed class CursorSafeHandle : SafeHandleZeroOrMinusOneIsInvalid
        {
            public CursorSafeHandle(IntPtr handle)
                : base(true)
            {
                SetHandle(handle);
            }

            protected override bool ReleaseHandle() => NativeMethods.DestroyIcon(handle);
        }
    }
}
