using System.Drawing;
using System.Threading;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Models.Image
{
    /// <summary>
    /// Reads the whole file at full size, as the image loader opens pictures. Mipmaps and opacity
    /// are options of the engine's OpenGL texture, which the engine stand-in does not keep.
    /// </summary>
    public class TextureLoader : ITextureLoader
    {
        /// <returns>Null when the file cannot be read.</returns>
        public IMiplImage LoadImage(IImageReaderWrapper imageReader, string path, bool generateMipmaps, bool opaque, CancellationToken cancellationToken)
        {
            var flags = ImageLoader.CreateImageOpenFlags(false, false, false);
            var result = imageReader.OpenImage(path, Size.Empty, flags, cancellationToken).GetData();
            return result?.LoadResult == MiplReaderErrorCode.IR_OK ? result.Image : null;
        }
    }
}
