/*
 * Opens an image file at a requested size into an engine image, either directly, as a full load
 * result or as a thumbnail, and builds an ImageInfo for a loaded image.
 */
using Common.Core.DataModels;
using MiplWrapper;
using System.Drawing;
using System.Threading;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Opens image files for editing.
    /// </summary>
    public interface IImageLoader
    {
        long LoaderId { get; }

        /// <summary>
        /// All three open calls share the optional isPreview and isFastRawPreview flags, both false
        /// by default, and a loaderId that is -1 unless given. LoaderId exposes the loader's own
        /// ID.
        /// </summary>
        IMiplImage LoadImage(string path, Size size, CancellationToken cancellationToken, bool isRawDevelopApply, bool isPreview = false, bool isFastRawPreview = false, long loaderId = -1);

        MiplImageLoadResult OpenImage(string path, Size size, CancellationToken cancellationToken, bool isRawDevelopApply, bool isPreview = false, bool isFastRawPreview = false, long loaderId = -1);

        IMiplImage OpenThumbnail(string imagePath, Size requestedSize, CancellationToken cancellationToken, bool isRawDevelopApply, bool isPreview = false, bool isFastRawPreview = false, long loaderId = -1);

        ImageInfo CreateImageInfo(IMiplImage image, string path, CancellationToken token);
    }
}
