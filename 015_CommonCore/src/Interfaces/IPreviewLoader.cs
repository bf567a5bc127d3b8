/*
 * Declares loading of previews, from a file or from engine image data, as BitmapFrame results, and
 * of thumbnails as engine images; the thumbnail calls also take open flags.
 */
using MiplWrapper;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Loads previews and thumbnails of image files.
    /// </summary>
    public interface IPreviewLoader
    {
        IResult<BitmapFrame> GetPreview(string fileName, Size requestedSize);

        IResult<BitmapFrame> GetPreviewFromImageData(MiplImageData data, Size size);

        IResult<IMiplImage> GetThumbnail(string fileName, Size requestedSize, ImageOpenFlagWrapper flag);

        IResult<IMiplImage> OpenThumbnail(string fileName, Size requestedSize, ImageOpenFlagWrapper flag);
    }
}
