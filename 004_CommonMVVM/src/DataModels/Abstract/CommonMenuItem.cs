/*
 * Base model for a menu entry that views bind to: caption, check state, delete flag, gesture text,
 * commands, image and a list of child entries. Setters raise change notifications, and where a
 * computed flag depends on a value (HasSubItems on Children, HasInputGestureText on
 * InputGestureText), the setter raises that flag too. The constructor overloads chain so that
 * name, then command, then item data are set before the extras each one adds. UpdateIsChecked and
 * Uncheck walk the children to keep check marks in step with a selected data value.
 */
using Common.Infrastructure.MenuItems;
using Common.MVVM.Behaviors;
using Common.MVVM.Extensions;
using Prism.Commands;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Common.MVVM.DataModels.Abstract
{
    public abstract class CommonMenuItem : ObservableItem, ICommonMenuItem
    {
        private bool _isChecked;
        private bool _canDelete;
        private string _name;
        private string _inputGestureText;
        private List<ICommonMenuItem> _children;

        public object ItemData { get; set; }
        public ICommand MouseEnterCommand { get; set; }
        public ICommand MouseLeaveCommand { get; set; }
        public DelegateCommandBase Command { get; set; }
        public ICommand DeleteCommand { get; set; }
        public BitmapImage Image { get; set; }
        public double ImageWidth { get; set; }

        /// <summary>
        /// Lets the owner make the UI re-query Command's CanExecute; does nothing when Command is
        /// null.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            Command?.RaiseCanExecuteChanged();
        }

        public double ImageHeight { get; set; }

        public bool HasInputGestureText => !string.IsNullOrEmpty(InputGestureText);

        /// <summary>
        /// Get-only, so only the FrameworkElement constructor can set it; with every other
        /// constructor it stays null.
        /// </summary>
        public FrameworkElement ImageControl { get; }

        public List<ICommonMenuItem> Children
        {
            get { return _children; }
            // Unlike the other setters, it raises even when the same list is assigned again;
            // adding to or removing from the list later raises nothing, since List<T> does not
            // notify.
            set
            {
                _children = value;
                RaisePropertyChanged(nameof(Children));
                RaisePropertyChanged(nameof(HasSubItems));
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged(nameof(IsChecked));
                }
            }
        }

        public bool CanDelete
        {
            get { return _canDelete; }
            set
            {
                if (_canDelete != value)
                {
                    _canDelete = value;
                    RaisePropertyChanged(nameof(CanDelete));
                }
            }
        }

        public string InputGestureText
        {
            get { return _inputGestureText; }
            set
            {
                if (_inputGestureText != value)
                {
                    _inputGestureText = value;
                    RaisePropertyChanged(nameof(InputGestureText));
                    RaisePropertyChanged(nameof(HasInputGestureText));
                }
            }
        }

        /// <summary>
        /// False for both a null and an empty list.
        /// </summary>
        public bool HasSubItems => Children != null && Children.Count > 0;

        protected CommonMenuItem() {}

        protected CommonMenuItem(string name)
        {
            Name = name;
        }

        protected CommonMenuItem(string name, DelegateCommandBase command)
            : this(name)
        {
            Command = command;
        }

        protected CommonMenuItem(string name, DelegateCommandBase command, string inputGestureText)
            : this(name, command)
        {
            InputGestureText = inputGestureText;
        }

        protected CommonMenuItem(object itemData, string name, DelegateCommandBase command)
            : this(name, command)
        {
            ItemData = itemData;
        }

        protected CommonMenuItem(
            object itemData,
            string name,
            DelegateCommandBase command,
            ICommand onMouseEnterCommand)
            : this(itemData, name, command)
        {
            MouseEnterCommand = onMouseEnterCommand;
        }

        /// <summary>
        /// Chains to the three-argument constructor rather than the mouse-enter one, so it sets
        /// MouseEnterCommand itself.
        /// </summary>
        protected CommonMenuItem(
            object itemData,
            string name,
            DelegateCommandBase command,
            ICommand onMouseEnterCommand,
            ICommand onMouseLeaveCommand)
            : this(itemData, name, command)
        {
            MouseEnterCommand = onMouseEnterCommand;
            MouseLeaveCommand = onMouseLeaveCommand;
        }

        protected CommonMenuItem(
            object itemData,
            string name,
            DelegateCommandBase command,
            BitmapImage image,
            double imageWidth,
            double imageHeight) : this(itemData, name, command)
        {
            // Freezing makes the caller's image instance immutable so it can be shared across
            // threads; an image that cannot be frozen is stored as it is.
            if (image != null && image.CanFreeze)
            {
                image.Freeze();
            }

            Image = image;
            ImageWidth = imageWidth;
            ImageHeight = imageHeight;
        }

        protected CommonMenuItem(
            object itemData,
            string name,
            DelegateCommandBase command,
            FrameworkElement imageControl) : this(itemData, name, command)
        {
            ImageControl = imageControl;
        }


        public bool UpdateIsChecked(object data)
        {
            // Checked only when ItemData is non-null and its Equals accepts data; for example,
            // ItemData 3 and data 3 check the item, while a null ItemData always leaves it
            // unchecked.
            IsChecked = ItemData?.Equals(data) ?? false;

            // Each child runs the same comparison in turn, so the whole subtree is updated, but
            // the returned value reflects only this item.
            Children.ForEachNullSafe(child =>
            {
                child.UpdateIsChecked(data);
            });

            return IsChecked;
        }

        public void Uncheck()
        {
            // Clears this item and its direct children only; deeper descendants keep their state.
            IsChecked = false;

            Children.ForEachNullSafe(child =>
            {
                child.IsChecked = false;
            });
        }
    }
}
