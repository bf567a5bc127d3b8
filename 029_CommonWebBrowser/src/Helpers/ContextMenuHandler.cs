using CefSharp;

namespace Common.WebBrowser.Helpers;

/// <summary>
/// Keeps the browser's own context menu (back, reload, print, view source) off the app's pages.
/// </summary>
public class ContextMenuHandler : IContextMenuHandler
{
    public void OnBeforeContextMenu(IBrowser browser, IFrame frame, IMenuModel model)
    {
        // An empty menu is not shown at all.
        model.Clear();
    }
}
