using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// The library tree: All Photos with the catalog's folders under it, and the Trash.
    /// </summary>
    public interface INodeManager
    {
        /// <summary>
        /// All Photos, the node the catalog's folders hang under; null until InitNodesAsync.
        /// </summary>
        FolderNodeModel RootFolder { get; }

        SmartFilterModel TrashNode { get; }

        CatalogNodeModel CurrentNode { get; }

        INodeNavigator NodeNavigator { get; }

        event Action RootNodesInitialized;

        /// <summary>
        /// Builds the tree from the open catalog and selects the node selected last.
        /// </summary>
        Task InitNodesAsync();

        bool HasNodes();

        /// <summary>
        /// True when the tree holds an album (a collection node).
        /// </summary>
        bool HasCollections();

        /// <summary>
        /// The nodes below the root down to the depth, each with its level (1 for the root's
        /// children), parents before their children.
        /// </summary>
        IEnumerable<(CatalogNodeModel catalogNodeModel, int level)> GetNodeWithChildrenForRoot(int depth);

        /// <summary>
        /// Puts the catalogued folder's node under the parent, with a node for each subfolder that
        /// holds one of the images. A folder with a node already gets only the missing subfolders.
        /// </summary>
        FolderNodeModel AddFolderNode(FolderNodeModel parentFolder, string folderPath, IEnumerable<string> imagePaths);
    }
}
