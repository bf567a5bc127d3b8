using System;
using System.Threading;
using System.Windows.Media.Imaging;
using MiplWrapper;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// The previews the gallery and the single image view show.
    /// </summary>
    public interface IPreviewManager
    {
        /// <summary>
        /// The largest preview of the image in its state in use that memory holds, not larger than
        /// the size; null when memory holds none. Nothing is read.
        /// </summary>
        IImagePreviewDataModel GetEqualOrLesserPreviewFromMemoryCache(IDAMImageModel imageModel, PreviewSizeEnum size);

        /// <summary>
        /// The preview of the image at the size, read once and then served from memory.
        /// </summary>
        IImagePreviewDataModel GetPreview(IDAMImageModel imageModel, PreviewSizeEnum size);

        IMiplImage GetMiplImagePreview(IDAMImageModel imageModel, PreviewSizeEnum size, CancellationToken cancellationToken);

        /// <summary>
        /// Converts the preview into the display's colour profile and hands the result on.
        /// </summary>
        void UpdateColorContext(BitmapFrame preview, Action<BitmapFrame> onUpdated);
    }
}
