/*
 * Reveals the browser control after a frame finishes loading. OnAttached records whether the
 * control already starts visible. Each FrameLoadEnd checks that flag, and only while it is false
 * does it set Visibility through the application dispatcher, because CefSharp raises FrameLoadEnd
 * off the WPF thread.
 */
using CefSharp;
using System;
using System.Windows;
using System.Windows.Interactivity;
using CefSharp.Wpf;

namespace Common.WebBrowser.Behaviors;

public class ChromiumWebBrowserBehavior : Behavior<ChromiumWebBrowser>
{
    private volatile bool _browserVisible;

    protected override void OnAttached()
    {
        base.OnAttached();

        _browserVisible = AssociatedObject.Visibility == Visibility.Visible;

        AssociatedObject.FrameLoadEnd += OnLoaded;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        
        AssociatedObject.FrameLoadEnd -= OnLoaded;
    }
            
    private void OnLoaded(object sender, FrameLoadEndEventArgs e)
    {
        if (!_browserVisible)
        {
            Application.Current?.Dispatcher.BeginInvoke(new Action(() => { AssociatedObject.Visibility = Visibility.Visible; }));
                    
            // The flag is set without waiting for the dispatched call, so later loads skip the
            // dispatch even if that call has not run yet.
            _browserVisible = true;
        }
    }
}
