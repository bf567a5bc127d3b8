using Sydalin.DAM.Core.Models;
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

        bool IsCurrentNodeLostEdits { get; }

        void SetCurrentNode(CatalogNodeModel node);

        void SetAllPhotosAsCurrentNode();

        /// <summary>
        /// The gallery's selected image when its file is at the path; otherwise null.
        /// </summary>
        IDAMImageModel TryGetSelectedImageModel(string filePath);
    }
}
