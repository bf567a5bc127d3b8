/*
 * Provides two attached bool properties on a ScrollViewer that act as one-shot triggers. Setting
 * either one to true scrolls to the top or bottom and immediately writes false back, so the next
 * true is a fresh change and fires again. Elements that are not ScrollViewers ignore them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.MVVM.Behaviors
{
    public class AutoScrollBehavior : DependencyObject
    {
        public static readonly DependencyProperty AutoScrollToTopProperty =
            DependencyProperty.RegisterAttached("AutoScrollToTop", typeof(bool), typeof(AutoScrollBehavior), new PropertyMetadata(false, (o, e) =>
            {
                if (!(o is ScrollViewer scrollViewer))
                    return;

                var newValue = (bool)e.NewValue;
                if (newValue)
                {
                    scrollViewer.ScrollToTop();
                    // Resetting to false re-enters this callback with false, which does nothing;
                    // without the reset, setting true a second time would raise no change.
                    SetAutoScrollToTop(o, false);
                }
            })
        );

        public static bool GetAutoScrollToTop(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollToTopProperty);
        }

        public static void SetAutoScrollToTop(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollToTopProperty, value);
        }

        public static readonly DependencyProperty AutoScrollToBottomProperty =
            DependencyProperty.RegisterAttached("AutoScrollToBottom", typeof(bool), typeof(AutoScrollBehavior), new PropertyMetadata(false, (o, e) =>
            {
                if (!(o is ScrollViewer scrollViewer))
                    return;

                var newValue = (bool)e.NewValue;
                if (newValue)
                {
                    scrollViewer.ScrollToBottom();
                    // Same reset as for AutoScrollToTop, so each true triggers exactly one scroll.
                    SetAutoScrollToBottom(o, false);
                }
            })
        );

        public static bool GetAutoScrollToBottom(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollToBottomProperty);
        }

        public static void SetAutoScrollToBottom(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollToBottomProperty, value);
        }
    }

}
