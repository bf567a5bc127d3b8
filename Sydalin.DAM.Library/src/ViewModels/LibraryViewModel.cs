using System.Collections.ObjectModel;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Prism.Events;
using Sydalin.DAM.Core;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Library.ViewModels
{
    /// <summary>
    /// The library's tree (All Photos with the catalog's folders, and the Trash) and its current
    /// node, kept in step with the node manager.
    /// </summary>
    public class LibraryViewModel : ObservableItem
    {
        private readonly INodeManager _nodeManager;
        private CatalogNodeModel _selectedNode;

        public LibraryViewModel(INodeManager nodeManager)
        {
            _nodeManager = nodeManager;
            RootNodes = new ObservableCollection<CatalogNodeModel>();
            _nodeManager.RootNodesInitialized += OnRootNodesInitialized;
            OnRootNodesInitialized();
            EventContainer.EventInstance.EventAggregator.GetEvent<DAMEvents.SelectedNodeModelChanged>()
                .Subscribe(OnSelectedNodeModelChanged, ThreadOption.UIThread, true);
        }

        public ObservableCollection<CatalogNodeModel> RootNodes { get; }

        /// <summary>
        /// Selecting a node makes it the current one, and the gallery shows its images.
        /// </summary>
        public CatalogNodeModel SelectedNode
        {
            get => _selectedNode;
            set
            {
                if (value != null && _selectedNode != value)
                {
                    _nodeManager.NodeNavigator.SetCurrentNode(value);
                }
            }
        }

        private void OnRootNodesInitialized()
        {
            RootNodes.Clear();
            if (_nodeManager.RootFolder != null)
            {
                RootNodes.Add(_nodeManager.RootFolder);
                RootNodes.Add(_nodeManager.TrashNode);
            }
        }

        private void OnSelectedNodeModelChanged(CatalogNodeModel node)
        {
            _selectedNode = node;
            RaisePropertyChanged(nameof(SelectedNode));
        }
    }
}
