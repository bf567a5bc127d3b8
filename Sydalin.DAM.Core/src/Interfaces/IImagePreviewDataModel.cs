using System.Windows.Media.Imaging;
using MiplWrapper;
using Sydalin.DAM.Core.Enums;

namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// A preview of a catalog image read at one of the preview sizes.
    /// </summary>
    public interface IImagePreviewDataModel
    {
        string ImageGuid { get; }

        /// <summary>
        /// The hash of the image's state in use when the preview was read; null for an image never
        /// edited.
        /// </summary>
        string StateHash { get; }

        PreviewSizeEnum PreviewSize { get; }

        IResult<BitmapFrame> Preview { get; }

        /// <summary>
        /// The pixel size of the image the preview stands for; empty when it is not known.
        /// </summary>
        System.Drawing.Size CurrentImageSize { get; }
    }
}
