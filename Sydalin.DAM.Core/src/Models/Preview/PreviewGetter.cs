using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Models.Preview
{
    /// <summary>
    /// Gets an image's preview from the memory and disk caches; no member of it is called yet.
    /// </summary>
    public class PreviewGetter : IPreviewGetter
    {
        private readonly IPreviewMemoryCache _memoryCache;
        private readonly IPreviewDiskCacheManager _diskCacheManager;

        public PreviewGetter(IPreviewMemoryCache memoryCache, IPreviewDiskCacheManager diskCacheManager)
        {
            _memoryCache = memoryCache;
            _diskCacheManager = diskCacheManager;
        }
    }
}
