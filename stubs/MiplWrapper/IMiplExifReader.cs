// Stand-in for the native image engine's metadata reader.
using System.Drawing;

namespace MiplWrapper
{
    public interface IMiplExifReader
    {
        IResult<Size> GetImageSize(string fileName);

        IResult<int> GetColorDepth(string fileName);

        IResult<BatchExifData> ReadBatchExif(string fileName);

        IResult<ExifDataWrapper> ReadMetadata(string path);
    }
}
