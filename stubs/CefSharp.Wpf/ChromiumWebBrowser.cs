// Stand-in for CefSharp.Wpf's ChromiumWebBrowser, the embedded Chromium browser control. No
// browser engine can be had here: it renders nothing and runs no script; setting Address records
// the page and raises the frame-load events of its main frame, so the code that waits on them runs.
using System;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control
    {
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            nameof(Address), typeof(string), typeof(ChromiumWebBrowser), new PropertyMetadata(null, OnAddressChanged));

        private readonly MainFrame _mainFrame = new MainFrame();

        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        public BrowserSettings BrowserSettings { get; set; }

        public IRequestHandler RequestHandler { get; set; }

        public IContextMenuHandler MenuHandler { get; set; }

        public void ExecuteScriptAsync(string script)
        {
            // No page runs here, so there is nothing to run the script in.
        }

        public void RegisterJsObject(string name, object objectToBind)
        {
            // No page runs here, so no script can reach the object.
        }

        private static void OnAddressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var browser = (ChromiumWebBrowser)d;
            var address = (string)e.NewValue;
            if (string.IsNullOrEmpty(address))
            {
                return;
            }

            browser.FrameLoadStart?.Invoke(browser, new FrameLoadStartEventArgs(browser._mainFrame, address));
            browser.FrameLoadEnd?.Invoke(browser, new FrameLoadEndEventArgs(browser._mainFrame));
        }

        private class MainFrame : IBrowser, IFrame
        {
            public bool IsMain => true;

            public void StopLoad()
            {
                // The load has already ended by the time anyone can stop it.
            }
        }
    }
}
