using Common.Core.Containers.Models;
using Common.Core.Managers;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The cache of a document of the catalog side: its folder is in CacheDocuments beside the
    /// open catalog.
    /// </summary>
    public class DAMCacheManager : CacheManager
    {
        public DAMCacheManager(IDAMPathsProvider pathsProvider, FiltersPreviewCollection previewCollection)
            : base(pathsProvider, previewCollection)
        {
        }
    }
}
