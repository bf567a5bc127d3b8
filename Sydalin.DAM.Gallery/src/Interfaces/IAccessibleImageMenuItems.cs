using System.Collections.Generic;
using Common.Infrastructure.MenuItems;

namespace Sydalin.DAM.Gallery.Interfaces
{
    /// <summary>
    /// The context menu items of an image whose file is on disk.
    /// </summary>
    public interface IAccessibleImageMenuItems
    {
        List<ICommonMenuItem> GetMenuItems();
    }
}
