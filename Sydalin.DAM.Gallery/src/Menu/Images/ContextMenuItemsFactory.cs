/*
 * Builds the selected image's context menu by passing the gallery manager's current selection to
 * the items provider. The provider chooses the items, including when nothing is selected.
 */
using System.Collections.Generic;
using Common.Infrastructure.MenuItems;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Gallery.Interfaces;

namespace Sydalin.DAM.Gallery.Menu.Images
{
    /// <summary>
    /// The context menu of the gallery's selected image.
    /// </summary>
    public class ContextMenuItemsFactory : IContextMenuItemsFactory
    {
        private readonly IImageMenuItemsProvider _itemsProvider;
        private readonly GalleryManager _galleryManager;

        public ContextMenuItemsFactory(IImageMenuItemsProvider itemsProvider, GalleryManager galleryManager)
        {
            _itemsProvider = itemsProvider;
            _galleryManager = galleryManager;
        }

        public List<ICommonMenuItem> GetContextMenuItems()
        {
            // The selection is read each time the menu is built and is not stored, so the menu
            // follows the selection at that moment.
            return _itemsProvider.GetImageMenuItems(_galleryManager.CurrentSelectedModel);
        }
    }
}
