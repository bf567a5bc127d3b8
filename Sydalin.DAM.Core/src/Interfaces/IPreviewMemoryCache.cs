using Sydalin.DAM.Core.Enums;

namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// The previews of the images seen last, kept in memory.
    /// </summary>
    public interface IPreviewMemoryCache
    {
        /// <summary>
        /// The largest preview kept of the image in the given state that is not larger than the
        /// size; null when there is none.
        /// </summary>
        IImagePreviewDataModel GetEqualOrLesser(string imageGuid, string stateHash, PreviewSizeEnum size);

        void Add(IImagePreviewDataModel preview);
    }
}
