using System.Collections.Generic;
using System.Linq;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Models.Preview
{
    /// <summary>
    /// The previews of the images seen last, one of each size for an image's state in use; the
    /// image seen longest ago is let go once more images are kept than the capacity.
    /// </summary>
    public class PreviewMemoryCache : IPreviewMemoryCache
    {
        private const int ImagesCapacity = 10;

        private readonly object _syncRoot = new object();
        private readonly Dictionary<string, List<IImagePreviewDataModel>> _previews = new Dictionary<string, List<IImagePreviewDataModel>>();
        private readonly LinkedList<string> _recentImages = new LinkedList<string>();

        public IImagePreviewDataModel GetEqualOrLesser(string imageGuid, string stateHash, PreviewSizeEnum size)
        {
            lock (_syncRoot)
            {
                if (!_previews.TryGetValue(imageGuid, out List<IImagePreviewDataModel> previews))
                {
                    return null;
                }

                MarkRecent(imageGuid);
                return previews.Where(preview => preview.StateHash == stateHash && preview.PreviewSize <= size)
                    .OrderByDescending(preview => preview.PreviewSize)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Previews of another state of the image are let go: the image has changed since.
        /// </summary>
        public void Add(IImagePreviewDataModel preview)
        {
            lock (_syncRoot)
            {
                if (!_previews.TryGetValue(preview.ImageGuid, out List<IImagePreviewDataModel> previews))
                {
                    previews = new List<IImagePreviewDataModel>();
                    _previews.Add(preview.ImageGuid, previews);
                }

                previews.RemoveAll(kept => kept.PreviewSize == preview.PreviewSize || kept.StateHash != preview.StateHash);
                previews.Add(preview);
                MarkRecent(preview.ImageGuid);

                while (_recentImages.Count > ImagesCapacity)
                {
                    _previews.Remove(_recentImages.Last.Value);
                    _recentImages.RemoveLast();
                }
            }
        }

        private void MarkRecent(string imageGuid)
        {
            _recentImages.Remove(imageGuid);
            _recentImages.AddFirst(imageGuid);
        }
    }
}
