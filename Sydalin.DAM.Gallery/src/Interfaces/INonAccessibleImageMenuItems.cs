using System.Collections.Generic;
using Common.Infrastructure.MenuItems;

namespace Sydalin.DAM.Gallery.Interfaces
{
    /// <summary>
    /// The context menu items of an image whose file cannot be reached (moved, deleted or on a
    /// drive that is not connected).
    /// </summary>
    public interface INonAccessibleImageMenuItems
    {
        List<ICommonMenuItem> GetMenuItems();
    }
}
