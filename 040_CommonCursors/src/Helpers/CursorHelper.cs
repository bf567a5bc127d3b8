/*
 * Supplies shared cursors made from PNG resources named after CursorEnum values. Instance is built
 * on first use. Each named property goes through GetCursor, which builds a cursor on the first
 * request for a value and returns the cached one afterwards. The image is placed so that its
 * centre sits on the drawing's origin, which CustomCursor uses as the hot spot.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Cursors.Enums;
using Common.Cursors.Management;

namespace Common.Cursors.Helpers
{
    /// <summary>
    /// The cursors drawn from the cursor images, made once and shared. Each image's hot spot is
    /// its centre.
    /// </summary>
    public class CursorHelper
    {
        private static readonly Lazy<CursorHelper> _instance = new Lazy<CursorHelper>(() => new CursorHelper());

        private readonly Dictionary<CursorEnum, Cursor> _cursors = new Dictionary<CursorEnum, Cursor>();

        public static CursorHelper Instance => _instance.Value;

        public Cursor HandOpen => GetCursor(CursorEnum.HandOpen);

        public Cursor HandClosed => GetCursor(CursorEnum.HandClosed);

        public Cursor Picker => GetCursor(CursorEnum.Picker);

        public Cursor Zoom => GetCursor(CursorEnum.Zoom);

        public BitmapSource GetCursorBitmapSource(CursorEnum cursor)
        {
            // The resource's file name is the enum member's name followed by .png.
            return new BitmapImage(new Uri($"pack://application:,,,/040_CommonCursors/Resources/{cursor}.png"));
        }

        public Point GetCursorHotspot(CursorEnum cursor)
        {
            var image = GetCursorBitmapSource(cursor);
            // Half the size in device-independent units, so a 32 by 32 image gives (16, 16).
            return new Point(image.Width / 2, image.Height / 2);
        }

        private Cursor GetCursor(CursorEnum cursor)
        {
            if (!_cursors.TryGetValue(cursor, out var result))
            {
                var image = GetCursorBitmapSource(cursor);
                var hotspot = GetCursorHotspot(cursor);
                // Shifting by minus the hot spot puts the centre on the origin. For 32 by 32, the
                // rect starts at (-16, -16), and CreateCursorFromDrawing turns that back into
                // pixel (16, 16).
                var drawing = new ImageDrawing(image, new Rect(-hotspot.X, -hotspot.Y, image.Width, image.Height));
                result = CustomCursor.CreateCursorFromDrawing(drawing);
                _cursors[cursor] = result;
            }

            return result;
        }
    }
}
