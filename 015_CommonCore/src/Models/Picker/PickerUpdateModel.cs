using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Settings;
using Common.Core.Operations.Layers;
using MiplWrapper;

namespace Common.Core.Models.Picker
{
    /// <summary>
    /// Keeps the rendered image while the colour picker is open and gives the colours of the
    /// pixels around the picked point, row by row.
    /// </summary>
    public class PickerUpdateModel
    {
        /// <summary>
        /// The matrix is this many pixels on each side, centred on the picked pixel.
        /// </summary>
        private const int MatrixSide = 9;

        private readonly IProcessingSettings _processingSettings;
        private readonly object _sync = new object();
        private byte[] _pixels;
        private int _width;
        private int _height;

        public PickerUpdateModel(IProcessingSettings processingSettings)
        {
            _processingSettings = processingSettings;
        }

        public Action<List<ColorData>> PreviewMatrixDataChanged { get; set; }

        /// <summary>
        /// Renders the document's current image for picking; false when there is none.
        /// </summary>
        public async Task<bool> StartUpdateAsync(IImageDocument document)
        {
            var size = document.ImageStorage.ImageInfo.CurrentImageSize;
            var image = await document.ProcessingManager.EnqueueOperationMainAsync(new GetCurrentImageOperation(size)).ConfigureAwait(false);
            var source = image?.GetImage().GetData();
            if (source == null)
            {
                return false;
            }

            var converted = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);
            var pixels = new byte[converted.PixelWidth * converted.PixelHeight * 4];
            converted.CopyPixels(pixels, converted.PixelWidth * 4, 0);
            lock (_sync)
            {
                _pixels = pixels;
                _width = converted.PixelWidth;
                _height = converted.PixelHeight;
            }

            return true;
        }

        /// <summary>
        /// Pixels outside the image are sent as black.
        /// </summary>
        public void GetPickerMatrix(IImageDocument document, Point pixelPosition)
        {
            var matrix = new List<ColorData>();
            lock (_sync)
            {
                if (_pixels == null)
                {
                    return;
                }

                var half = MatrixSide / 2;
                for (int y = pixelPosition.Y - half; y <= pixelPosition.Y + half; y++)
                {
                    for (int x = pixelPosition.X - half; x <= pixelPosition.X + half; x++)
                    {
                        matrix.Add(GetColor(x, y));
                    }
                }
            }

            PreviewMatrixDataChanged?.Invoke(matrix);
        }

        public void StopUpdate(IImageDocument document)
        {
            lock (_sync)
            {
                _pixels = null;
            }
        }

        private ColorData GetColor(int x, int y)
        {
            if (x < 0 || y < 0 || x >= _width || y >= _height)
            {
                return new ColorData();
            }

            var offset = (y * _width + x) * 4;
            return new ColorData { B = _pixels[offset] / 255f, G = _pixels[offset + 1] / 255f, R = _pixels[offset + 2] / 255f };
        }
    }
}
