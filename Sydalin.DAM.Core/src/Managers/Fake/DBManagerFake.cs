/*
 * Stands in for the catalog in plug-in mode: the images handed over live only in a list in memory,
 * always come without edit states, and writing folders or states throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DBCoreWinWrapper;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Managers.Fake
{
    /// <summary>
    /// The catalog of the plug-in mode, where there is no catalog file: its only images are those
    /// the host hands over, and nothing of them is kept.
    /// </summary>
    public class DBManagerFake : IDBManager
    {
        private readonly List<IDAMImageModel> _images = new List<IDAMImageModel>();

        /// <summary>
        /// Always false, so BindManager.DocumentUpdated never calls SetImageStates here.
        /// </summary>
        public bool IsCatalogOpened => false;

        public void OpenCatalog(string catalogPath)
        {
        }

        public void CloseCatalog()
        {
        }

        public DBFolderWithPath AddFolder(string folderPath)
        {
            // Throws because no folder can be catalogued without a catalog file.
            throw new InvalidOperationException("There is no catalog in plug-in mode.");
        }

        public IList<DBFolderWithPath> GetFolders()
        {
            return new List<DBFolderWithPath>();
        }

        public IDAMImageModel AddImage(string filePath)
        {
            // There is no duplicate check, so adding the same file twice gives two separate
            // models.
            var image = new PluginImageModel(filePath);
            _images.Add(image);
            return image;
        }

        public IList<IDAMImageModel> GetImages()
        {
            // Returns a copy, so callers can't change the stored list.
            return _images.ToList();
        }

        public IList<IDBImageStateData> GetImageStates(IDAMImageModel image, out long currentStateIndex)
        {
            // These are the values a real catalog gives for an image never edited, so
            // AdjustmentManager.GetEdits takes no states.
            currentStateIndex = -1;
            return new List<IDBImageStateData>();
        }

        public void SetImageStates(IDAMImageModel image, IList<IDBImageStateData> states, long currentStateIndex)
        {
            throw new InvalidOperationException("There is no catalog in plug-in mode.");
        }
    }
}
