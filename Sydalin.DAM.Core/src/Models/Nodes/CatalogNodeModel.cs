using System.Collections.ObjectModel;
using Common.Infrastructure.Enums;
using Common.MVVM;

namespace Sydalin.DAM.Core.Models.Nodes
{
    /// <summary>
    /// A node of the library tree; selecting it shows the images it holds.
    /// </summary>
    public abstract class CatalogNodeModel : ObservableItem
    {
        protected CatalogNodeModel(string name, NodeTypeEnum nodeType, CatalogNodeModel parent)
        {
            Name = name;
            NodeType = nodeType;
            Parent = parent;
        }

        public string Name { get; }

        public NodeTypeEnum NodeType { get; }

        /// <summary>
        /// Null for the top nodes: All Photos and the smart filters.
        /// </summary>
        public CatalogNodeModel Parent { get; }

        public bool IsRootNode => Parent == null;

        public ObservableCollection<CatalogNodeModel> Children { get; } = new ObservableCollection<CatalogNodeModel>();

        public abstract bool ContainsImage(IDAMImageModel image);
    }
}
