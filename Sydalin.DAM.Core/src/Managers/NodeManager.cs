/*
 * Builds the library tree from the database in two phases: InitNodesAsync reads folder paths and
 * images on a worker thread, then builds the nodes on the calling context. Each catalog folder
 * becomes a child of the All Photos root, and subfolder nodes are derived from the image paths
 * found under it. The Trash node is a filter kept beside the tree, not inside it. After building,
 * the manager raises RootNodesInitialized and then sets the current node through its
 * NodeNavigator. RootFolder and TrashNode stay null until the first build finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Core.Settings;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Builds the library tree from the catalog: its folders under All Photos, with the subfolders
    /// that hold images, and the Trash.
    /// </summary>
    public class NodeManager : INodeManager
    {
        private readonly IDBManager _dbManager;
        private readonly IDAMStateSettings _stateSettings;

        public NodeManager(IDBManager dbManager, IDAMStateSettings stateSettings)
        {
            _dbManager = dbManager;
            _stateSettings = stateSettings;
            // The navigator receives this manager before RootFolder exists, and it reads
            // RootFolder only when asked.
            NodeNavigator = new NodeNavigator(this, stateSettings);
        }

        public FolderNodeModel RootFolder { get; private set; }

        public SmartFilterModel TrashNode { get; private set; }

        public CatalogNodeModel CurrentNode => NodeNavigator.CurrentNode;

        public INodeNavigator NodeNavigator { get; }

        public event Action RootNodesInitialized;

        public async Task InitNodesAsync()
        {
            List<string> folderPaths = null;
            IList<IDAMImageModel> images = null;
            // Both locals are assigned on the thread pool and read only after the await, so the
            // tree itself is built back on the calling context.
            await Task.Run(() =>
            {
                folderPaths = _dbManager.GetFolders().Select(folder => folder.DbPath.Path.WinPath).ToList();
                images = _dbManager.GetImages();
            });

            // A later call replaces the whole tree; the root has no path and no parent.
            RootFolder = new FolderNodeModel("All Photos".Translate(), null, null);
            // Trash is not added to RootFolder, so GetNodeWithChildrenForRoot and HasNodes never
            // see it.
            TrashNode = new SmartFilterModel("Trash".Translate(), image => image.IsTrashed);
            foreach (string folderPath in folderPaths)
            {
                // Every image path goes to each folder; AddFolderNode keeps only those under that
                // folder.
                AddFolderNode(RootFolder, folderPath, images.Select(image => image.FilePath));
            }

            // Raised before the current node is set, so handlers still see the previous
            // CurrentNode, which is null on the first build.
            RootNodesInitialized?.Invoke();

            // The folder selected in the last session is selected again while it is in the tree.
            FolderNodeModel selectedFolder = GetNodeWithChildrenForRoot(int.MaxValue)
                .Select(item => item.catalogNodeModel)
                .OfType<FolderNodeModel>()
                .FirstOrDefault(folder => folder.FolderPath == _stateSettings.SelectedFolderPath);
            if (selectedFolder != null)
            {
                NodeNavigator.SetCurrentNode(selectedFolder);
            }
            else
            {
                // With no saved folder, or with one no longer in the tree, the root becomes
                // current.
                NodeNavigator.SetAllPhotosAsCurrentNode();
            }
        }

        public bool HasNodes()
        {
            // Before InitNodesAsync, RootFolder is null, and the lifted comparison null > 0 gives
            // false.
            return RootFolder?.Children.Count > 0;
        }

        /// <summary>
        /// The tree is built from the catalog's folders only, so it holds an album only once one
        /// is added to it.
        /// </summary>
        public bool HasCollections()
        {
            return GetNodeWithChildrenForRoot(int.MaxValue).Any(item => item.catalogNodeModel.NodeType == NodeTypeEnum.Collection);
        }

        /// <summary>
        /// Root's children are level 1, so a depth of 1 returns only the top folders; the list is
        /// in pre-order, each node followed by its descendants.
        /// </summary>
        public IEnumerable<(CatalogNodeModel catalogNodeModel, int level)> GetNodeWithChildrenForRoot(int depth)
        {
            List<(CatalogNodeModel catalogNodeModel, int level)> nodes = new List<(CatalogNodeModel catalogNodeModel, int level)>();
            // While RootFolder is null, the list comes back empty.
            AddChildren(RootFolder, 1, depth, nodes);
            return nodes;
        }

        public FolderNodeModel AddFolderNode(FolderNodeModel parentFolder, string folderPath, IEnumerable<string> imagePaths)
        {
            // A trailing backslash is dropped first, so "D:\Photos\" gives the name "Photos".
            string folderName = folderPath.TrimEnd('\\');
            FolderNodeModel folderNode = GetOrAddFolder(parentFolder, folderName.Substring(folderName.LastIndexOf('\\') + 1), folderPath);

            // Paths are in Windows form: "D:\Photos\Trips\2020\a.jpg" under "D:\Photos" gives the
            // nodes Trips and 2020.
            string folderPrefix = folderPath.TrimEnd('\\') + "\\";
            foreach (string imagePath in imagePaths.Where(path => path.StartsWith(folderPrefix)))
            {
                // The last segment is the file name, which is why one segment fewer is walked:
                // "Trips\2020\a.jpg" splits into three parts, and only Trips and 2020 become
                // nodes.
                string[] subfolderNames = imagePath.Substring(folderPrefix.Length).Split('\\');
                FolderNodeModel node = folderNode;
                foreach (string subfolderName in subfolderNames.Take(subfolderNames.Length - 1))
                {
                    // Each child's path is built from its parent's, so the paths stay in the same
                    // form as folderPath.
                    node = GetOrAddFolder(node, subfolderName, node.FolderPath.TrimEnd('\\') + "\\" + subfolderName);
                }
            }

            return folderNode;
        }

        private static FolderNodeModel GetOrAddFolder(FolderNodeModel parentFolder, string name, string folderPath)
        {
            // Nodes are matched by the exact FolderPath string, so many images in one subfolder
            // reuse a single node.
            FolderNodeModel folder = parentFolder.Children.OfType<FolderNodeModel>().FirstOrDefault(child => child.FolderPath == folderPath);
            if (folder == null)
            {
                folder = new FolderNodeModel(name, folderPath, parentFolder);
                parentFolder.AddFolder(folder);
            }

            return folder;
        }

        private static void AddChildren(CatalogNodeModel node, int level, int depth, List<(CatalogNodeModel catalogNodeModel, int level)> nodes)
        {
            // A level past the depth stops the descent, and so does a null node.
            if (node == null || level > depth)
            {
                return;
            }

            foreach (CatalogNodeModel child in node.Children)
            {
                // The child is added before the recursion, which gives the pre-order.
                nodes.Add((child, level));
                AddChildren(child, level + 1, depth, nodes);
            }
        }
    }
}
