using System.Drawing;
using System.Threading;
using MiplWrapper;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Opens image files through the image engine.
    /// </summary>
    public interface IImageReaderWrapper
    {
        IResult<MiplImageLoadResult> OpenImage(string path, Size size, ImageOpenFlagWrapper flags, CancellationToken cancellationToken = default(CancellationToken), long loaderId = -1);
    }
}
