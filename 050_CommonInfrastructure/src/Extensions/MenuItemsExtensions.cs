/*
 * Calls RaiseCanExecuteChanged on each menu item in enumeration order; a null sequence or a null
 * element throws a NullReferenceException.
 */
using System.Collections.Generic;
using Common.Infrastructure.MenuItems;

namespace Common.Infrastructure.Extensions
{
    public static class MenuItemsExtensions
    {
        public static void RaiseCanExecuteChanged(this IEnumerable<ICommonMenuItem> menuItems)
        {
            foreach (var commonMenuItem in menuItems)
            {
                commonMenuItem.RaiseCanExecuteChanged();
            }
        }
    }
}
