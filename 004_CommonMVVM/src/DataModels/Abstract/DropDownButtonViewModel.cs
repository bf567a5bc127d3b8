/*
 * Abstract base of a drop-down button's view model. The caption and the menu's items both report
 * changes through ObservableItem.
 */
using System.Collections.ObjectModel;
using Common.Infrastructure.MenuItems;

namespace Common.MVVM.DataModels.Abstract
{
    /// <summary>
    /// A button that opens a menu of choices; its caption names the current choice.
    /// </summary>
    public abstract class DropDownButtonViewModel : ObservableItem
    {
        private string _title;
        private ObservableCollection<ICommonMenuItem> _menuItems;

        public string Title
        {
            get => _title;
            set
            {
                // Raises only on a real change of text.
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged();
                }
            }
        }

        public ObservableCollection<ICommonMenuItem> MenuItems
        {
            get => _menuItems;
            set
            {
                // Raises on every set, even for the same collection. Items added or removed inside
                // it are reported by the ObservableCollection itself.
                _menuItems = value;
                RaisePropertyChanged();
            }
        }
    }
}
