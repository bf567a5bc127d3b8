/*
 * When the popup opens, scrolls the ListBox inside its UserControl content so that the list's
 * selected item is visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using Common.MVVM.Helper;

namespace Common.MVVM.Behaviors
{
    public class ScrollIntoViewPopupContent : Behavior<Popup>
    {
        protected override void OnAttached()
        {
            if (AssociatedObject == null) 
                return; 
 
            base.OnAttached();
 
            AssociatedObject.Opened += OnOpened;
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject == null) 
                return; 

            AssociatedObject.Opened -= OnOpened;

            base.OnDetaching();
        }

        void OnOpened(object sender, System.EventArgs e)
        {
            // Only popups whose Child is a UserControl are handled; the list is searched for under
            // that control's Content, and nothing happens without a list or a selected item.
            if (!(AssociatedObject.Child is UserControl popupContent))
                return;
            
            var menuList = UIHelper.FindChild<ListBox>(popupContent.Content as FrameworkElement);

            if (menuList == null) 
                return; 
 
            if (menuList.SelectedItem == null) 
                return; 

            // The scroll is queued on the dispatcher instead of run inside Opened, with layout
            // forced first, and the selection is checked again because it may have been cleared by
            // the time the queued work runs.
            menuList.Dispatcher.BeginInvoke(new System.Action(() => 
            { 
                menuList.UpdateLayout(); 
                if (menuList.SelectedItem != null)
                {
                    menuList.ScrollIntoView(menuList.SelectedItem);
                }
            }));
        }
    }
}
