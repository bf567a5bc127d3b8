/*
 * Describes a menu item as a tree: Children holds sub items of the same interface type.
 * HasSubItems and HasInputGestureText are read-only flags beside the settable image, command, name
 * and check state.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Prism.Commands;

namespace Common.Infrastructure.MenuItems
{
    public interface ICommonMenuItem
    {
        bool CanDelete { get; set; }
        List<ICommonMenuItem> Children { get; set; }
        DelegateCommandBase Command { get; set; }
        ICommand DeleteCommand { get; set; }
        bool HasInputGestureText { get; }
        bool HasSubItems { get; }
        double ImageHeight { get; set; }
        BitmapImage Image { get; set; }
        FrameworkElement ImageControl { get; }
        string InputGestureText { get; set; }
        bool IsChecked { get; set; }
        object ItemData { get; set; }

        /// <summary>
        /// UpdateIsChecked takes item data and returns a bool, Uncheck takes no data, and
        /// RaiseCanExecuteChanged takes nothing and returns nothing.
        /// </summary>
        bool UpdateIsChecked(object data);
        void Uncheck();
        void RaiseCanExecuteChanged();
        ICommand MouseEnterCommand { get; set; }
        ICommand MouseLeaveCommand { get; set; }
        string Name { get; set; }
        double ImageWidth { get; set; }
    }
}
