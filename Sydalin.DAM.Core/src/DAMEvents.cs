using Prism.Events;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.EventArgs;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Core
{
    /// <summary>
    /// The catalog side's events.
    /// </summary>
    public static class DAMEvents
    {
        /// <summary>
        /// The gallery's selected image changed; the parameters hold null when none is selected.
        /// </summary>
        public class SelectedImageModelChanged : PubSubEvent<SelectedImageChangedParameters>
        {
        }

        /// <summary>
        /// The library's current node changed.
        /// </summary>
        public class SelectedNodeModelChanged : PubSubEvent<CatalogNodeModel>
        {
        }

        /// <summary>
        /// The gallery was filled with the images of the current node.
        /// </summary>
        public class GalleryImagesAdded : PubSubEvent<ImagesUpdatedArgs>
        {
        }
    }
}
