using System;
using Common.Infrastructure.Enums;

namespace Sydalin.DAM.Core.Models.Nodes
{
    /// <summary>
    /// A folder on disk, or with no folder path the root of all folders (All Photos). Images in the
    /// trash are shown by the Trash node only.
    /// </summary>
    public class FolderNodeModel : CatalogNodeModel
    {
        public FolderNodeModel(string name, string folderPath, FolderNodeModel parent)
            : base(name, NodeTypeEnum.RefFolder, parent)
        {
            FolderPath = folderPath;
        }

        /// <summary>
        /// The folder's path in Windows form, as the catalog gives it; null for the root.
        /// </summary>
        public string FolderPath { get; }

        public event Action<FolderNodeModel> FolderAdded;

        /// <summary>
        /// A child node left the folder.
        /// </summary>
        public event Action<CatalogNodeModel> ChildRemoved;

        public void AddFolder(FolderNodeModel folder)
        {
            Children.Add(folder);
            FolderAdded?.Invoke(folder);
        }

        /// <summary>
        /// A folder holds the images right in it, the root every image.
        /// </summary>
        public override bool ContainsImage(IDAMImageModel image)
        {
            return !image.IsTrashed &&
                   (FolderPath == null || image.FilePath.Substring(0, image.FilePath.LastIndexOf('\\') + 1) == FolderPath.TrimEnd('\\') + "\\");
        }
    }
}
