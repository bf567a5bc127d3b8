// Stand-in for CefSharp's browser and frame contracts, frame-load event arguments, browser settings,
// the request and context-menu handler contracts that the browser control holds, and the menu model.
using System;

namespace CefSharp
{
    public interface IBrowser
    {
        void StopLoad();
    }

    public interface IFrame
    {
        bool IsMain { get; }
    }

    public class FrameLoadStartEventArgs : EventArgs
    {
        public FrameLoadStartEventArgs(IBrowser browser, string url)
        {
            Browser = browser;
            Url = url;
        }

        public IBrowser Browser { get; }

        public string Url { get; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IFrame frame)
        {
            Frame = frame;
        }

        public IFrame Frame { get; }
    }

    public class BrowserSettings
    {
        public bool OffScreenTransparentBackground { get; set; }

        public string AcceptLanguageList { get; set; }
    }

    /// <summary>
    /// Asked before each navigation (true cancels it) and for a filter over each response body
    /// (null leaves it unfiltered).
    /// </summary>
    public interface IRequestHandler
    {
        bool OnBeforeBrowse(IBrowser browser, IFrame frame, IRequest request, bool isRedirect);

        IResponseFilter GetResourceResponseFilter(IBrowser browser, IFrame frame, IRequest request, IResponse response);
    }

    /// <summary>
    /// Asked before the context menu opens; the menu shows what the model holds then.
    /// </summary>
    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IBrowser browser, IFrame frame, IMenuModel model);
    }

    public interface IMenuModel
    {
        bool Clear();
    }
}
