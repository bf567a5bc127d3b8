/*
 * Holds the library's current node. Each change saves the selected folder's path to the state
 * settings and publishes SelectedNodeModelChanged, on which GalleryManager reloads its images. The
 * navigator also caches the image last published through SelectedImageModelChanged, so a file path
 * can be matched to it.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Core.Settings;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Keeps the current node of the manager's tree and remembers the folder selected last in the
    /// state settings. The gallery's selected image is followed through
    /// DAMEvents.SelectedImageModelChanged.
    /// </summary>
    public class NodeNavigator : INodeNavigator
    {
        private readonly INodeManager _nodeManager;
        private readonly IDAMStateSettings _stateSettings;
        private IDAMImageModel _selectedImageModel;

        public NodeNavigator(INodeManager nodeManager, IDAMStateSettings stateSettings)
        {
            _nodeManager = nodeManager;
            _stateSettings = stateSettings;
            // Subscribed from construction, so selections made before any node is current are
            // still cached.
            EventContainer.EventInstance.EventAggregator.GetEvent<DAMEvents.SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged);
        }

        public CatalogNodeModel CurrentNode { get; private set; }

        /// <summary>
        /// Before the tree is built, RootFolder and CurrentNode are both null; the null check keeps
        /// this false.
        /// </summary>
        public bool IsAllPhotosSelected => CurrentNode != null && CurrentNode == _nodeManager.RootFolder;

        public bool IsCurrentNodeTrash => CurrentNode != null && CurrentNode == _nodeManager.TrashNode;

        public bool IsCurrentNodeLostEdits => CurrentNode?.NodeType == NodeTypeEnum.LostEdits;

        public void SetCurrentNode(CatalogNodeModel node)
        {
            CurrentNode = node;
            // The Trash and other non-folder nodes clear the saved path, so the next start falls
            // back to All Photos.
            _stateSettings.SelectedFolderPath = (node as FolderNodeModel)?.FolderPath;
            // The settings are written before the publish, so handlers already see the new path.
            EventContainer.EventInstance.EventAggregator.GetEvent<DAMEvents.SelectedNodeModelChanged>().Publish(node);
        }

        public void SetAllPhotosAsCurrentNode()
        {
            SetCurrentNode(_nodeManager.RootFolder);
        }

        public IDAMImageModel TryGetSelectedImageModel(string filePath)
        {
            IDAMImageModel selected = _selectedImageModel;
            // The field is read once into a local, so the check and the result use the same image.
            return selected != null && selected.FilePath == filePath ? selected : null;
        }

        private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
        {
            // A null parameter clears the cached image.
            _selectedImageModel = parameters?.SelectedModel;
        }
    }
}
