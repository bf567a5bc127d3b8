/*
 * Closes an open ContextMenu whenever its item collection changes. On each DataContext change it
 * reads ItemsSource, and if that is an ObservableCollection<ICommonMenuItem> it subscribes to
 * CollectionChanged. After that, any add, remove, replace, move or reset sets IsOpen to false,
 * while ItemsSource of any other type is ignored.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using Common.Infrastructure.MenuItems;
using ContextMenu = System.Windows.Controls.ContextMenu;

namespace Common.MVVM.Behaviors
{
    public class CloseMenuOnCollectionChangedBehavior : System.Windows.Interactivity.Behavior<ContextMenu>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.DataContextChanged += OnDataContextChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.DataContextChanged -= OnDataContextChanged;

            // Unsubscribes from whichever matching collection ItemsSource holds at the moment of
            // detaching.
            var newCollection = AssociatedObject.ItemsSource as ObservableCollection<ICommonMenuItem>;

            if (newCollection == null)
                return;

            newCollection.CollectionChanged -= OnCollectionChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var newCollection = AssociatedObject.ItemsSource as ObservableCollection<ICommonMenuItem>;

            if (newCollection == null)
                return;

            newCollection.CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A menu that is already closed is left untouched.
            if (AssociatedObject.IsOpen)
            {
                AssociatedObject.IsOpen = false;
            }
        }
    }
}
