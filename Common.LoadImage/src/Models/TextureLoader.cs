using System.Drawing;
using System.Threading;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.LoadImage.Models
{
    /// <summary>
    /// Opens a picture file at its own size for use as a layer or texture. Mipmaps and opacity are
    /// how the engine keeps the texture on the graphics card; the picture read is the same.
    /// </summary>
    public class TextureLoader : ITextureLoader
    {
        /// <summary>
        /// Returns null when the file cannot be read (missing, unsupported or too small).
        /// </summary>
        public IMiplImage LoadImage(IImageReaderWrapper imageReader, string path, bool generateMipmaps, bool opaque, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            MiplImageLoadResult result = imageReader.OpenImage(path, Size.Empty, ImageOpenFlagWrapper.EXIF_DECODE_IF_NEED, cancellationToken).GetData();
            return result?.LoadResult == MiplReaderErrorCode.IR_OK ? result.Image : null;
        }
    }
}
