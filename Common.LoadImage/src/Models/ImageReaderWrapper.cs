using System.Drawing;
using System.Threading;
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using MiplWrapper;

namespace Common.LoadImage.Models
{
    /// <summary>
    /// Hands file opening to the engine's reader.
    /// </summary>
    public class ImageReaderWrapper : IImageReaderWrapper
    {
        private readonly IImageReader _reader;

        public ImageReaderWrapper(IImageReader reader)
        {
            _reader = reader.OrThrowIfNull(nameof(reader));
        }

        /// <summary>
        /// The loader id marks which loader asked; the engine's reader opens the same file for any.
        /// </summary>
        public IResult<MiplImageLoadResult> OpenImage(string path, Size size, ImageOpenFlagWrapper flags, CancellationToken cancellationToken = default(CancellationToken), long loaderId = -1)
        {
            return _reader.OpenImage(path, size, flags, cancellationToken);
        }
    }
}
