// Stand-in for the native image engine's file reader.
using System.Drawing;
using System.Threading;

namespace MiplWrapper
{
    public interface IImageReader
    {
        IResult<MiplImageLoadResult> OpenImage(string path, Size size, ImageOpenFlagWrapper flags, CancellationToken cancellationToken);
    }
}
