using System.Collections.Generic;
using System.IO;
using Common.Infrastructure.MenuItems;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Gallery.Interfaces;

namespace Sydalin.DAM.Gallery.MenuItems.Providers
{
    /// <summary>
    /// The items of an image whose file is on disk, or those of an image whose file is gone; no
    /// image, no items.
    /// </summary>
    public class ImageMenuItemsProvider : IImageMenuItemsProvider
    {
        private readonly IAccessibleImageMenuItems _accessibleItems;
        private readonly INonAccessibleImageMenuItems _nonAccessibleItems;

        public ImageMenuItemsProvider(IAccessibleImageMenuItems accessibleItems, INonAccessibleImageMenuItems nonAccessibleItems)
        {
            _accessibleItems = accessibleItems;
            _nonAccessibleItems = nonAccessibleItems;
        }

        public List<ICommonMenuItem> GetImageMenuItems(IDAMImageModel image)
        {
            if (image == null)
            {
                return new List<ICommonMenuItem>();
            }

            return File.Exists(image.FilePath) ? _accessibleItems.GetMenuItems() : _nonAccessibleItems.GetMenuItems();
        }
    }
}
