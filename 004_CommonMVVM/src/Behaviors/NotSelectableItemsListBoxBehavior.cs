/*
 * Keeps a ListBox from holding a lasting selection: each new selection is reported to a bound
 * command, and a mouse press elsewhere in the main window clears the selection again. The main
 * window is captured in OnAttached and the same instance is unsubscribed in OnDetaching, so
 * Application.Current.MainWindow must already be set when the behavior attaches.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Common.MVVM.Behaviors
{
    public class NotSelectableItemsListBoxBehavior : Behavior<ListBox>
    {
        /// <summary>
        /// -1 is the ListBox value for no selected item.
        /// </summary>
        static int NotSelectedIndex = -1;

        Window _owner;

        public static DependencyProperty ChangeSelectedItemCommandProperty =
            DependencyProperty.Register("ChangeSelectedItemCommand", typeof(ICommand), typeof(NotSelectableItemsListBoxBehavior), new PropertyMetadata());

        public static DependencyProperty ChangeSelectedItemCommandParameterProperty =
            DependencyProperty.Register("ChangeSelectedItemCommandParameter", typeof(object), typeof(NotSelectableItemsListBoxBehavior), new PropertyMetadata());

        public ICommand ChangeSelectedItemCommand                          
        {                                                                  
            get => (ICommand)GetValue(ChangeSelectedItemCommandProperty);  
            set => SetValue(ChangeSelectedItemCommandProperty, value);     
        }

        public object ChangeSelectedItemCommandParameter
        {
            get => GetValue(ChangeSelectedItemCommandParameterProperty);
            set => SetValue(ChangeSelectedItemCommandParameterProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.SelectionChanged += OnAssociatedObjectSelectionChanged;

            _owner = Application.Current.MainWindow;

            _owner.PreviewMouseDown += OnOwnerMouseDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.SelectionChanged -= OnAssociatedObjectSelectionChanged;

            _owner.PreviewMouseDown -= OnOwnerMouseDown;
        }

        void OnAssociatedObjectSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Deselection events carry no added items and are ignored, so clearing the selection
            // in OnOwnerMouseDown never runs the command.
            if (e.AddedItems.Count == 0)
                return;

            if (ChangeSelectedItemCommand != null && ChangeSelectedItemCommand.CanExecute(ChangeSelectedItemCommandParameter))
            {
                ChangeSelectedItemCommand.Execute(ChangeSelectedItemCommandParameter);
            }
        }

        void OnOwnerMouseDown(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseDown tunnels from the window, so this runs before the ListBox sees the
            // press; a press reported with the ListBox itself as Source leaves the selection as it
            // is.
            var source = e.Source;

            if (source == AssociatedObject)
                return;

            if (NotSelectedIndex != AssociatedObject.SelectedIndex)
            {
                AssociatedObject.SelectedIndex = NotSelectedIndex;
            }
        }
    }
}
