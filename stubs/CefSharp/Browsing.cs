// Stand-in for CefSharp's browser and frame contracts, frame-load event arguments, browser settings
// and the request and context-menu handler contracts that the browser control holds.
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
    /// Requests are never made here, so the handler is asked nothing.
    /// </summary>
    public interface IRequestHandler
    {
    }

    /// <summary>
    /// No context menu is ever shown here, so the handler is asked nothing.
    /// </summary>
    public interface IContextMenuHandler
    {
    }
}
