/*
 * Hides the WPF Chromium browser and stops loading when a frame starts loading a URL containing
 * "OAuthCallback", then passes each frame start to a bound command. A later frame-load end makes
 * the browser visible again, so hiding lasts only until loading finishes.
 */
using CefSharp;
using CefSharp.Wpf;

using Prism.Commands;

using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace Common.TabMenu.Behaviors
{
    public class ChromiumBehavior : Behavior<ChromiumWebBrowser>
    {
        /// <summary>
        /// Defaults to null, so frame starts trigger no command until a binding supplies one.
        /// </summary>
        public static DependencyProperty FrameLoadStartProperty = DependencyProperty.Register("FrameLoadStart", typeof(DelegateCommand<FrameLoadStartEventArgs>), typeof(ChromiumBehavior), new PropertyMetadata(null));

        public DelegateCommand<FrameLoadStartEventArgs> FrameLoadStart
        {
            get => (DelegateCommand<FrameLoadStartEventArgs>)GetValue(FrameLoadStartProperty);
            set => SetValue(FrameLoadStartProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // These handlers are removed again in OnDetaching, so a detached browser stops driving
            // this behavior.
            AssociatedObject.FrameLoadStart += OnFrameLoadStart;
            AssociatedObject.FrameLoadEnd += OnFrameLoadEnd;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.FrameLoadStart -= OnFrameLoadStart;
            AssociatedObject.FrameLoadEnd -= OnFrameLoadEnd;
        }

        private void OnFrameLoadStart(object sender, FrameLoadStartEventArgs args)
        {
            // Browser events may arrive off the WPF UI thread, so the work is queued on the
            // dispatcher before touching Visibility or the command; without an Application,
            // nothing runs.
            Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (args.Url.Contains("OAuthCallback"))
                {
                    AssociatedObject.Visibility = Visibility.Hidden;
                    args.Browser.StopLoad();
                }

                // The command is run for every frame start. If no command is bound, it is
                // skipped.
                if (this.FrameLoadStart != null && this.FrameLoadStart.CanExecute(args))
                {
                    this.FrameLoadStart.Execute(args);
                }
            }));
        }

        private void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs args)
        {
            Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // The check skips setting Visibility when the browser is already visible.
                if (AssociatedObject.Visibility != Visibility.Visible)
                {
                    AssociatedObject.Visibility = Visibility.Visible;
                }
            }));
        }
    }
}
