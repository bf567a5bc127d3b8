/*
 * Watches a WPF WebBrowser's navigations and replaces certain pages. The browser's internal error
 * page becomes a translated connection message, the Twitter OAuth redirect becomes a blank page,
 * and the Twitter signup page is sent on to the Twitter home page.
 */
using Common.Localizer.Helpers;
using mshtml;
using System;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Common.TabMenu.Helper
{
    using WebBrowser = System.Windows.Controls.WebBrowser;

    public class WebBrowserBehavior : Behavior<WebBrowser>
    {
        protected override void OnAttached()
        {
            AssociatedObject.Navigated += OnNavigated;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Navigated -= OnNavigated;
        }

        private void OnNavigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            var browser = sender as WebBrowser;
            var doc = browser?.Document as HTMLDocument;

            if (doc == null)
            {
                return;
            }

            bool isNoInternetConnect = doc.url.StartsWith("res://ieframe.dll");
            if (isNoInternetConnect || doc.url.StartsWith(Models.TwitterShareModel.RedirectURL))
            {
                var text = isNoInternetConnect ? TranslatorExtension.Translate("Check your internet connection!") : string.Empty;
                browser.Source = GetTextPageUri(text);
            }

            // This test runs separately from the first one, on the URL that was just navigated to.
            if (doc.url.StartsWith("https://twitter.com/signup"))
            {
                browser.Source = new Uri("https://twitter.com/");
            }
        }

        private Uri GetTextPageUri(string text)
        {
            return new Uri("about:<html><body scroll='no' overflow='hidden'>" +
                           text +
                           "</body></html>");
        }
    }

}
