/*
 * Holds a location entry for display. It is either a folder backed by a catalog node or a plain
 * named entry with no node, and no value changes after construction.
 */
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.TopToolBar.DataModels
{
    public class LocationDataModel
    {
        public LocationDataModel(string displayName, CatalogNodeModel nodeModel)
        {
            DisplayName = displayName;
            IsFolder = true;
            NodeModel = nodeModel;
        }

        /// <summary>
        /// Entries built this way have a null NodeModel, so callers should test IsFolder before
        /// using the node.
        /// </summary>
        public LocationDataModel(string displayName)
        {
            DisplayName = displayName;
            IsFolder = false;
            NodeModel = null;
        }

        public string DisplayName { get; private set; }
        public bool IsFolder { get; private set; }
        public CatalogNodeModel NodeModel { get; private set; }
    }
}
