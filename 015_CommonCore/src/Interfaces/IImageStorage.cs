/*
 * Groups the per-image data a document shares: crop adjustment, view state, image info and
 * flip/rotate settings. UpdateImageSize takes optional flip/rotate info that defaults to null.
 */
using Common.Core.DataModels;
using Common.Core.Models.Image;
using Common.Infrastructure.Models.FlipRotate;
using Size = System.Drawing.Size;
using System.Threading;

namespace Common.Core.Interfaces
{
    public interface IImageStorage
    {
        ICropAdjustment CropAdjustment { get; set; }

        IImageState ImageState { get; set; }

        ImageInfo ImageInfo { get; set; }

        FlipRotateInfo FlipRotateInfo { get; set; }

        ImageInfo GetImageInfo(ILayer layer, CancellationToken token);

        void SetImageInfo(ImageInfo imageInfo);

        void SetImageSize(Size imageSize);

        void UpdateImageSize(FlipRotateInfo flipRotateInfo = null);
    }
}
