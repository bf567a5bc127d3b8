/*
 * Forwards a ComboBox's drop-down opening and closing to two bindable Prism commands. OnAttached
 * subscribes the two handlers after base setup, and OnDetaching removes them before base teardown,
 * so the handlers run only while the behavior is attached. Each handler invokes its command with
 * no parameter.
 */
using Prism.Commands;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Common.MVVM.Behaviors
{
    public class ComboBoxDropDownBehavior : Behavior<ComboBox>
    {
        /// <summary>
        /// Typed as the non-generic DelegateCommand, so only a parameterless command can be bound
        /// here; the default is null.
        /// </summary>
        private static readonly DependencyProperty DropDownOpenedCommandProperty = DependencyProperty.Register(
            "DropDownOpenedCommand",
            typeof(DelegateCommand),
            typeof(ComboBoxDropDownBehavior),
            new PropertyMetadata(null));

        private static readonly DependencyProperty DropDownClosedCommandProperty = DependencyProperty.Register(
            "DropDownClosedCommand",
            typeof(DelegateCommand),
            typeof(ComboBoxDropDownBehavior),
            new PropertyMetadata(null));

        public DelegateCommand DropDownOpenedCommand
        {
            get { return (DelegateCommand)GetValue(DropDownOpenedCommandProperty); }
            set { SetValue(DropDownOpenedCommandProperty, value); }
        }

        public DelegateCommand DropDownClosedCommand
        {
            get { return (DelegateCommand)GetValue(DropDownClosedCommandProperty); }
            set { SetValue(DropDownClosedCommandProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.DropDownClosed += OnDropDownClosedHandler;
            AssociatedObject.DropDownOpened += OnDropDownOpenedHandler;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.DropDownClosed -= OnDropDownClosedHandler;
            AssociatedObject.DropDownOpened -= OnDropDownOpenedHandler;

            base.OnDetaching();
        }

        private void OnDropDownOpenedHandler(object sender, EventArgs e)
        {
            // Executes directly with no CanExecute call of its own; nothing happens when no
            // command is bound, and the closed handler follows the same pattern.
            DropDownOpenedCommand?.Execute();
        }

        private void OnDropDownClosedHandler(object sender, EventArgs e)
        {
            DropDownClosedCommand?.Execute();
        }
    }
}
