// Stand-in for the native image engine's layer transform: a WPF matrix plus how to apply it.
using System.Drawing;
using System.Windows.Media;

namespace MiplWrapper
{
    public class AffineTransformWrapper
    {
        private AffineTransformWrapper(Matrix matrix)
        {
            Matrix = matrix;
        }

        public Matrix Matrix { get; }

        public bool DocumentTransform { get; set; }

        public bool AppendCropTransform { get; set; }

        public Size PreferredCanvasSize { get; set; }

        public bool IsOriginalLayer { get; set; }

        public bool IsPreviewProcessing { get; set; }

        public static explicit operator AffineTransformWrapper(Matrix matrix)
        {
            return new AffineTransformWrapper(matrix);
        }
    }
}
