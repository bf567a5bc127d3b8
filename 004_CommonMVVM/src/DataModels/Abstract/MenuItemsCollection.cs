using System.Collections.Generic;
using Common.Infrastructure.MenuItems;

namespace Common.MVVM.DataModels.Abstract
{
    /// <summary>
    /// Base of a menu's view model: the items the menu shows.
    /// </summary>
    public abstract class MenuItemsCollection : ObservableItem
    {
        private List<ICommonMenuItem> _items = new List<ICommonMenuItem>();

        public List<ICommonMenuItem> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }
    }
}
