using System;
using System.Collections.Generic;
using DBCoreWinWrapper;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Core.Managers.Fake
{
    /// <summary>
    /// The catalog of the plug-in mode, where the host hands over the image and there is no
    /// catalog: nothing is catalogued and nothing can be added.
    /// </summary>
    public class DBManagerFake : IDBManager
    {
        public bool IsCatalogOpened => false;

        public void OpenCatalog(string catalogPath)
        {
        }

        public void CloseCatalog()
        {
        }

        public DBFolderWithPath AddFolder(string folderPath)
        {
            throw new InvalidOperationException("There is no catalog in plug-in mode.");
        }

        public IList<DBFolderWithPath> GetFolders()
        {
            return new List<DBFolderWithPath>();
        }

        public IDAMImageModel AddImage(string filePath)
        {
            throw new InvalidOperationException("There is no catalog in plug-in mode.");
        }

        public IList<IDAMImageModel> GetImages()
        {
            return new List<IDAMImageModel>();
        }

        public IList<IDBImageStateData> GetImageStates(IDAMImageModel image, out long currentStateIndex)
        {
            currentStateIndex = -1;
            return new List<IDBImageStateData>();
        }

        public void SetImageStates(IDAMImageModel image, IList<IDBImageStateData> states, long currentStateIndex)
        {
            throw new InvalidOperationException("There is no catalog in plug-in mode.");
        }
    }
}
