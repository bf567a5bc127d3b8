using MiplWrapper;
using Sydalin.DAM.Core.Enums;

namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// The previews of images kept on disk beside the catalog.
    /// </summary>
    public interface IPreviewDiskCacheManager
    {
        /// <summary>
        /// Null when no preview of the image at that size is kept.
        /// </summary>
        IMiplImage Load(string imageGuid, PreviewSizeEnum size);

        void Save(string imageGuid, PreviewSizeEnum size, IMiplImage preview);
    }
}
