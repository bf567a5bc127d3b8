/*
 * Scrolls a ListBox to its selected item whenever the selection changes to a new item, also making
 * it the current item of the Items view.
 */
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Common.MVVM.Behaviors
{
    public class ScrollToSelectedItemInListBehavior : Behavior<ListBox>
    {
        /// <summary>
        /// Last item scrolled to, compared by reference, so reselecting it or a change to no
        /// selection does no work.
        /// </summary>
        object _selectedItem;

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.SelectionChanged += ListBoxSelectionChanged;
        }

        protected override void OnDetaching()
        {                       
            base.OnDetaching();
            AssociatedObject.SelectionChanged -= ListBoxSelectionChanged;
        }

        void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listBox = sender as ListBox;

            if (listBox?.SelectedItem == null || listBox.Items == null || listBox.SelectedItem == _selectedItem)
                return;
        
            listBox.Items.MoveCurrentTo(listBox.SelectedItem);
            listBox.ScrollIntoView(listBox.SelectedItem);

            _selectedItem = listBox.SelectedItem;
        }
    }
}
