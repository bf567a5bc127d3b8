using System.Collections.Generic;
using DBCoreWinWrapper;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Interfaces.Managers
{
    /// <summary>
    /// The catalog's folders and images as the catalog side reads and adds them.
    /// </summary>
    public interface IDBManager
    {
        bool IsCatalogOpened { get; }

        void OpenCatalog(string catalogPath);

        void CloseCatalog();

        /// <summary>
        /// Catalogs the folder; the folder catalogued already is handed back.
        /// </summary>
        DBFolderWithPath AddFolder(string folderPath);

        IList<DBFolderWithPath> GetFolders();

        /// <summary>
        /// Catalogs the image file; the image catalogued already is handed back.
        /// </summary>
        IDAMImageModel AddImage(string filePath);

        /// <summary>
        /// Every image of the catalog, those in the trash too.
        /// </summary>
        IList<IDAMImageModel> GetImages();
    }
}
