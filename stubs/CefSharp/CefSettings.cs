// Stand-in for CefSharp's CefSettings, CefCustomScheme and LogSeverity: the engine settings the
// program hands to Cef.Initialize.
using System.Collections.Generic;

namespace CefSharp
{
    public enum LogSeverity
    {
        Disable
    }

    public class CefCustomScheme
    {
        public string SchemeName { get; set; }

        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
    }

    public class CefSettings
    {
        public LogSeverity LogSeverity { get; set; }

        public List<CefCustomScheme> CefCustomSchemes { get; } = new List<CefCustomScheme>();

        public void RegisterScheme(CefCustomScheme scheme)
        {
            CefCustomSchemes.Add(scheme);
        }

        public void SetOffScreenRenderingBestPerformanceArgs()
        {
            // Engine switches only; there is no off-screen renderer here to tune.
        }
    }
}
