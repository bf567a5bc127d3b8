// Test-only stand-in for WPF (PresentationCore) under Mono: a bitmap turned by quarter turns
// (clockwise) and mirrored, as the core's flip-and-rotate helper asks; other transforms are not
// drawn.
namespace System.Windows.Media.Imaging
{
    public sealed class TransformedBitmap : BitmapSource
    {
        public TransformedBitmap(BitmapSource source, Transform newTransform)
        {
            CopyFrom(source);
            foreach (Transform transform in newTransform is TransformGroup group ? group.Children : new TransformCollection { newTransform })
            {
                int width = PixelWidth;
                int height = PixelHeight;
                if (transform is RotateTransform rotate)
                {
                    for (int turn = 0; turn < ((int)rotate.Angle / 90 % 4 + 4) % 4; turn++)
                    {
                        Map(height, width, (x, y) => (height - 1 - x) * width + y);
                        (width, height) = (height, width);
                    }
                }
                else if (transform is ScaleTransform scale)
                {
                    Map(width, height, (x, y) => (scale.ScaleY < 0 ? height - 1 - y : y) * width + (scale.ScaleX < 0 ? width - 1 - x : x));
                }
            }
        }

        /// <summary>
        /// The pixels at the new size, each taken from the pixel of the old ones at the index given.
        /// </summary>
        private void Map(int width, int height, Func<int, int, int> sourceIndex)
        {
            var pixels = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Buffer.BlockCopy(Pixels, sourceIndex(x, y) * 4, pixels, (y * width + x) * 4, 4);
                }
            }

            PixelWidth = width;
            PixelHeight = height;
            Pixels = pixels;
        }
    }
}
