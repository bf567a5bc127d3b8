using MiplWrapper;
using System.Drawing;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Reads image sizes and metadata from files.
    /// </summary>
    public interface IExifLoader
    {
        Size GetImageSize(string fileName);

        int GetColorDepth(string fileName);

        BatchExifData ReadBatchExif(string fileName);

        ExifDataWrapper ReadMetadata(string path);
    }
}
