/*
 * Counts images through the database manager, giving zero while no catalog is open; HasImages is
 * true only for a count above zero.
 */
using Sydalin.DAM.Core.Interfaces.Managers;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Counts the images of the open catalog.
    /// </summary>
    public class ImagesManager : IImagesManager
    {
        private readonly IDBManager _dbManager;

        public ImagesManager(IDBManager dbManager)
        {
            _dbManager = dbManager;
        }

        public bool HasImages()
        {
            return GetTotalImagesCount() > 0;
        }

        public int GetTotalImagesCount()
        {
            // The open check comes first, so no images are requested from a closed catalog.
            return _dbManager.IsCatalogOpened ? _dbManager.GetImages().Count : 0;
        }
    }
}
