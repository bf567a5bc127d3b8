using Common.MVVM.DataModels.Abstract;
using Prism.Commands;

namespace Common.MVVM.DataModels.MenuItems
{
    /// <summary>
    /// A menu item that is never checked: a heading, or the parent of a submenu.
    /// </summary>
    public class MenuNotSelectableItem : CommonMenuItem
    {
        public MenuNotSelectableItem(string name)
            : base(name)
        {
        }

        public MenuNotSelectableItem(string name, DelegateCommandBase command)
            : base(name, command)
        {
        }

        public MenuNotSelectableItem(object itemData, string name, DelegateCommandBase command)
            : base(itemData, name, command)
        {
        }
    }
}
