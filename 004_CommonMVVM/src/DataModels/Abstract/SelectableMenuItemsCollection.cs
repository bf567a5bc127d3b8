/*
 * Base for menus whose entries select a data value. CreateMenuSelectableItems wraps each data
 * value in a MenuSelectableItem captioned by a supplied function, and all of these items share one
 * command that passes the chosen item to the subclass's MenuItemSelectedExecute. The
 * UpdateIsChecked overloads then set IsChecked on the top-level selectable items of Items,
 * matching by value or by reference.
 */
using Common.Infrastructure.MenuItems;
using Common.MVVM.DataModels.MenuItems;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.MVVM.DataModels.Abstract
{
    public abstract class SelectableMenuItemsCollection : MenuItemsCollection
    {
        protected readonly DelegateCommand<ICommonMenuItem> _menuItemSelectedCommand;

        protected abstract void MenuItemSelectedExecute(ICommonMenuItem menuItem);

        protected SelectableMenuItemsCollection()
        {
            // Built once in the constructor, so every item from CreateMenuSelectableItem shares
            // this same command instance.
            _menuItemSelectedCommand = new DelegateCommand<ICommonMenuItem>(MenuItemSelectedExecute);
        }

        /// <summary>
        /// A call with a statically typed argument binds here; an argument typed object goes to the
        /// non-generic overload.
        /// </summary>
        protected virtual void UpdateIsChecked<TItemData>(TItemData selectedItemData)
        {
            UpdateIsChecked(Items, selectedItemData);
        }

        protected virtual void UpdateIsChecked(object selectedItemData)
        {
            UpdateIsChecked(Items, selectedItemData);
        }

        protected virtual void UpdateIsChecked<TItemData>(IEnumerable<ICommonMenuItem> items, TItemData selectedItemData)
        {
            foreach (MenuSelectableItem menuItem in items.OfType<MenuSelectableItem>())
            {
                // Compares with the default EqualityComparer, so value types and types overriding
                // Equals match by value; ItemData must be castable to TItemData, or the cast
                // throws. Only items of type MenuSelectableItem are visited, and their children
                // are not.
                menuItem.IsChecked = AreEqual(selectedItemData, (TItemData)menuItem.ItemData);
            }
        }

        protected virtual void UpdateIsChecked(IEnumerable<ICommonMenuItem> items, object selectedItemData)
        {
            foreach (MenuSelectableItem menuItem in items.OfType<MenuSelectableItem>())
            {
                // Object == is reference equality: two separately boxed 5s do not match, so
                // value-typed data matches only through the generic overload.
                menuItem.IsChecked = (menuItem.ItemData == selectedItemData);
            }
        }

        protected List<ICommonMenuItem> CreateMenuSelectableItems<TItemData>(
            IEnumerable<TItemData> itemDataList,
            Func<TItemData, string> captionGeneratorFunc)
        {
            return new List<ICommonMenuItem>(
                from itemData in itemDataList
                let caption = captionGeneratorFunc(itemData)
                select CreateMenuSelectableItem(itemData, caption));
        }

        protected MenuSelectableItem CreateMenuSelectableItem(object itemData, string caption)
        {
            return new MenuSelectableItem(itemData, caption, _menuItemSelectedCommand);
        }

        protected static bool AreEqual<TItemData>(TItemData x, TItemData y)
        {
            return EqualityComparer<TItemData>.Default.Equals(x, y);
        }
    }
}
