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

        /// <summary>
        /// The image's edit history, oldest first, and the index of the state in use; no states
        /// and -1 for an image never edited.
        /// </summary>
        IList<IDBImageStateData> GetImageStates(IDAMImageModel image, out long currentStateIndex);

        /// <summary>
        /// Replaces the image's edit history; the state at currentStateIndex becomes the image's
        /// CurrentState.
        /// </summary>
        void SetImageStates(IDAMImageModel image, IList<IDBImageStateData> states, long currentStateIndex);
    }
}
