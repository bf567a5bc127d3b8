using System.Collections.Generic;
using Common.Core.Interfaces;
using Prism.Events;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Enums;
using Sydalin.DAM.Core.EventArgs;
using Sydalin.DAM.Core.Models;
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
        /// The images the marks and the adjustments go to (GalleryManager.SelectedImages) changed.
        /// </summary>
        public class SelectedImagesChanged : PubSubEvent<IReadOnlyList<IDAMImageModel>>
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

        /// <summary>
        /// The gallery zoom set the thumbnails' height.
        /// </summary>
        public class GalleryItemHeightChanged : PubSubEvent<PreferredItemHeightEnum>
        {
        }

        /// <summary>
        /// True when the selected image is loaded as a document and can be edited; false while
        /// only its preview is shown.
        /// </summary>
        public class EditingEnabledChanged : PubSubEvent<bool>
        {
        }

        /// <summary>
        /// The selected image could not be loaded as a document.
        /// </summary>
        public class ImageLoadFailed : PubSubEvent<IPropagateExceptionEventArgs<IDAMImageModel>>
        {
        }

        /// <summary>
        /// The image was loaded but the edit history the catalog keeps for it could not be applied.
        /// </summary>
        public class HistoryLoadFailed : PubSubEvent<IPropagateExceptionEventArgs<IDAMImageModel>>
        {
        }
    }
}
