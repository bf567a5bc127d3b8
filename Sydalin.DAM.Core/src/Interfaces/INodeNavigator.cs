using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Core.Interfaces
{
    /// <summary>
    /// Moves the library's current node; each move is announced with DAMEvents.SelectedNodeModelChanged.
    /// </summary>
    public interface INodeNavigator
    {
        CatalogNodeModel CurrentNode { get; }

        bool IsAllPhotosSelected { get; }

        bool IsCurrentNodeTrash { get; }

        void SetCurrentNode(CatalogNodeModel node);

        void SetAllPhotosAsCurrentNode();
    }
}
