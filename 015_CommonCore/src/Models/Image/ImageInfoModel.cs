using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common.Core.DataModels;
using MiplWrapper;

namespace Common.Core.Models.Image
{
    /// <summary>
    /// Collects what is known about an opened image: its file, size and camera.
    /// </summary>
    public class ImageInfoModel
    {
        public ImageInfo GetImageInfo(IMiplImage image, string path, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            var size = image.GetSize();
            var exif = image.GetExifData();
            return new ImageInfo
            {
                FileInfo = !string.IsNullOrEmpty(path) && File.Exists(path) ? new FileInfo(path) : null,
                ImageSize = size,
                CurrentImageSize = size,
                OriginalImagesCount = 1,
                CameraName = exif?.CameraName,
                CameraModel = exif?.CameraModel
            };
        }

        /// <summary>
        /// For an image merged from exposures: the first file stands for the image, and the
        /// exposure values of all of them give the EV range.
        /// </summary>
        public ImageInfo GetImageInfo(List<KeyValuePair<string, float>> paths, IMiplImage image, CancellationToken token)
        {
            var imageInfo = GetImageInfo(image, paths.FirstOrDefault().Key, token);
            imageInfo.OriginalImagesCount = paths.Count;
            if (paths.Count > 0)
            {
                imageInfo.MinEV = paths.Min(x => x.Value);
                imageInfo.MaxEV = paths.Max(x => x.Value);
                imageInfo.AvgEV = paths.Average(x => x.Value);
            }

            return imageInfo;
        }
    }
}
