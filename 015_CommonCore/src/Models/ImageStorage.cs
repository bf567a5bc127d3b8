using System.Threading;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Models.FlipRotate;
using Size = System.Drawing.Size;

namespace Common.Core.Models
{
    /// <summary>
    /// The image of a document: its info, crop, orientation and view state. ImageInfo.ImageSize is
    /// the file's size; CurrentImageSize is the image as shown, turned and then cropped.
    /// </summary>
    public class ImageStorage : IImageStorage
    {
        public ICropAdjustment CropAdjustment { get; set; }

        public IImageState ImageState { get; set; }

        public ImageInfo ImageInfo { get; set; }

        public FlipRotateInfo FlipRotateInfo { get; set; } = new FlipRotateInfo();

        public ImageInfo GetImageInfo(ILayer layer, CancellationToken token)
        {
            return new ImageInfoModel().GetImageInfo(layer.ImageSource, layer.CacheNameImageFile, token);
        }

        public void SetImageInfo(ImageInfo imageInfo)
        {
            ImageInfo = imageInfo;
        }

        public void SetImageSize(Size imageSize)
        {
            if (ImageInfo != null)
            {
                ImageInfo.CurrentImageSize = imageSize;
            }
        }

        /// <summary>
        /// Works the shown size out again from the file's size, the orientation (the given one
        /// replaces the stored one) and the crop, which is set on the turned image.
        /// </summary>
        public void UpdateImageSize(FlipRotateInfo flipRotateInfo = null)
        {
            if (flipRotateInfo != null)
            {
                FlipRotateInfo = flipRotateInfo;
            }

            var isQuarterTurn = FlipRotateInfo.Angle == RotationAngle.Rotate90 || FlipRotateInfo.Angle == RotationAngle.Rotate270;
            var imageSize = ImageInfo?.ImageSize ?? Size.Empty;
            var currentSize = CropAdjustment?.CropSize ?? (isQuarterTurn ? Swap(imageSize) : imageSize);
            SetImageSize(currentSize);
            ImageState?.UpdateImageState(isQuarterTurn ? Swap(currentSize) : currentSize, FlipRotateInfo);
        }

        private static Size Swap(Size size)
        {
            return new Size(size.Height, size.Width);
        }
    }
}
