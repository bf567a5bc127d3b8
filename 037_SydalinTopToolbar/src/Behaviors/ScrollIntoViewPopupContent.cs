/*
 * When the popup opens, finds a ListBox under the popup's UserControl content and scrolls that
 * list's selected item into view. The scroll is queued on the list's dispatcher, which first
 * updates the layout and then checks the selection again.
 */
using Common.MVVM.Helper;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace Sydalin.TopToolbar.Behaviors
{
    public class ScrollIntoViewPopupContent : Behavior<Popup>
    {
        protected override void OnAttached()
        {
            if (AssociatedObject != null)
            {
                base.OnAttached();

                AssociatedObject.Opened += OnOpened;
            }
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.Opened -= OnOpened;

                base.OnDetaching();
            }
        }

        private void OnOpened(object sender, EventArgs e)
        {
            // Only a UserControl child is searched. Any other child, a missing ListBox or an empty
            // selection ends the handler without scrolling.
            if (!(AssociatedObject.Child is UserControl popupRoot))
            {
                return;
            }

            ListBox menuList = UIHelper.FindChild<ListBox>(popupRoot.Content as FrameworkElement);

            if (menuList == null)
            {
                return;
            }

            if (menuList.SelectedItem == null)
            {
                return;
            }

            // The work is deferred because the popup content may not be laid out yet when Opened
            // fires. UpdateLayout forces measure and arrange so that ScrollIntoView has item
            // positions to work with.
            menuList.Dispatcher.BeginInvoke(new Action(() =>
                {
                    menuList.UpdateLayout();

                    // The selection can change between queuing and running, so it is checked again
                    // here.
                    if (menuList.SelectedItem != null)
                    {
                        menuList.ScrollIntoView(menuList.SelectedItem);
                    }
                }
            ));
        }
    }
}
