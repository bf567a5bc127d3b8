using System.Threading;
using MiplWrapper;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// Gets an image's preview from the caches or reads it from the image file.
    /// </summary>
    public interface IPreviewGetter
    {
        /// <summary>
        /// Null when the image file cannot be read.
        /// </summary>
        IImagePreviewDataModel GetPreview(IDAMImageModel imageModel, PreviewSizeEnum size);

        /// <summary>
        /// Null when the image file cannot be read or the token is cancelled.
        /// </summary>
        IMiplImage GetMiplImage(IDAMImageModel imageModel, PreviewSizeEnum size, CancellationToken cancellationToken);
    }
}
