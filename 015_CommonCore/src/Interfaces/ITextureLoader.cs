using System.Threading;
using MiplWrapper;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Loads an image file (a picture or a cached layer image) for use as a layer's texture.
    /// </summary>
    public interface ITextureLoader
    {
        IMiplImage LoadImage(IImageReaderWrapper imageReader, string path, bool generateMipmaps, bool opaque, CancellationToken cancellationToken);
    }
}
