/*
 * Builds a list of ICommonMenuItem entries for a context menu.
 */
using System.Collections.Generic;

namespace Common.Infrastructure.MenuItems
{
    public interface IContextMenuItemsFactory
    {
        List<ICommonMenuItem> GetContextMenuItems();
    }
}
