/*
 * Declares an attached string property that navigates a WebBrowser to the given URL when it is set
 * on one. This lets a view model string drive the browser through a binding.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Common.TabMenu.Helper
{
    using WebBrowser = System.Windows.Controls.WebBrowser;

    public class WebBrowserSourceHelper
    {
        public static readonly DependencyProperty LinkSourceProperty =
            DependencyProperty.RegisterAttached("LinkSource", typeof(string), typeof(WebBrowserSourceHelper), new UIPropertyMetadata(null, LinkSourcePropertyChanged));

        public static string GetLinkSource(DependencyObject obj)
        {
            return (string)obj.GetValue(LinkSourceProperty);
        }

        public static void SetLinkSource(DependencyObject obj, string value)
        {
            obj.SetValue(LinkSourceProperty, value);
        }

        public static void LinkSourcePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is WebBrowser wb)
            {
                var linkSource = args.NewValue as string;
                // A null or empty value loads an empty page with no scroll bar instead. A string
                // that is not an absolute URI makes the Uri constructor throw.
                wb.Source = !string.IsNullOrEmpty(linkSource) ? new Uri(linkSource) : new Uri("about:<html><body scroll='no' overflow='hidden'></body></html>");
            }
        }
    }
}
