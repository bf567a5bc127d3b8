using System.Collections.Generic;
using Common.Infrastructure.MenuItems;
using Sydalin.DAM.Core.Models;

namespace Sydalin.DAM.Gallery.Interfaces
{
    /// <summary>
    /// Gives the context menu items that fit an image.
    /// </summary>
    public interface IImageMenuItemsProvider
    {
        List<ICommonMenuItem> GetImageMenuItems(IDAMImageModel image);
    }
}
