using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Core.DataModels
{
    /// <summary>
    /// A folder to add to the catalog and what to do with it.
    /// </summary>
    public class AddFolderParameters
    {
        public AddFolderParameters(string folderPath, FolderNodeModel parentFolder, bool includeSubfolders,
            bool selectAfterAdding, bool createOnDisk, bool isImportNotified)
        {
            FolderPath = folderPath;
            ParentFolder = parentFolder;
            IncludeSubfolders = includeSubfolders;
            SelectAfterAdding = selectAfterAdding;
            CreateOnDisk = createOnDisk;
            IsImportNotified = isImportNotified;
        }

        public string FolderPath { get; }

        /// <summary>
        /// The library node the new folder's node goes under.
        /// </summary>
        public FolderNodeModel ParentFolder { get; }

        /// <summary>
        /// Imports the images of the subfolders too, each subfolder a node under the folder's.
        /// </summary>
        public bool IncludeSubfolders { get; }

        /// <summary>
        /// Makes the new folder the library's current node.
        /// </summary>
        public bool SelectAfterAdding { get; }

        /// <summary>
        /// Makes the folder on disk first, for a new empty folder.
        /// </summary>
        public bool CreateOnDisk { get; }

        /// <summary>
        /// Announces the import's start and finish (UIEvents StartImportFolder, FinishImportFolder).
        /// </summary>
        public bool IsImportNotified { get; }
    }
}
