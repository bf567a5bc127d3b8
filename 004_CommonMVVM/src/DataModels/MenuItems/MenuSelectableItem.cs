/*
 * Adds no members of its own. Each of its nine constructors passes its arguments unchanged to the
 * CommonMenuItem constructor with the same parameter list, so the overloads mirror the base's.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Common.MVVM.DataModels.Abstract;
using Prism.Commands;

namespace Common.MVVM.DataModels.MenuItems
{
    /// <summary>
    /// A menu item that runs its command and can show a check mark.
    /// </summary>
    public class MenuSelectableItem : CommonMenuItem
    {
        /// <summary>
        /// Calls CommonMenuItem's parameterless constructor implicitly and passes no name or
        /// command.
        /// </summary>
        public MenuSelectableItem()
        {
        }

        public MenuSelectableItem(string name)
            : base(name)
        {
        }

        public MenuSelectableItem(string name, DelegateCommandBase command)
            : base(name, command)
        {
        }

        /// <summary>
        /// The gesture text goes to the base as a string only; it binds no key.
        /// </summary>
        public MenuSelectableItem(string name, DelegateCommandBase command, string inputGestureText)
            : base(name, command, inputGestureText)
        {
        }

        public MenuSelectableItem(object itemData, string name, DelegateCommandBase command)
            : base(itemData, name, command)
        {
        }

        public MenuSelectableItem(object itemData, string name, DelegateCommandBase command, ICommand onMouseEnterCommand)
            : base(itemData, name, command, onMouseEnterCommand)
        {
        }

        /// <summary>
        /// The hover commands are plain ICommand, while the click command must be a
        /// DelegateCommandBase.
        /// </summary>
        public MenuSelectableItem(object itemData, string name, DelegateCommandBase command, ICommand onMouseEnterCommand, ICommand onMouseLeaveCommand)
            : base(itemData, name, command, onMouseEnterCommand, onMouseLeaveCommand)
        {
        }

        public MenuSelectableItem(object itemData, string name, DelegateCommandBase command, BitmapImage image, double imageWidth, double imageHeight)
            : base(itemData, name, command, image, imageWidth, imageHeight)
        {
        }

        /// <summary>
        /// Takes an element in place of a BitmapImage with explicit width and height.
        /// </summary>
        public MenuSelectableItem(object itemData, string name, DelegateCommandBase command, FrameworkElement imageControl)
            : base(itemData, name, command, imageControl)
        {
        }
    }
}
