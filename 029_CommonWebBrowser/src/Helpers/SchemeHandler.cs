using System.Reflection;
using Common.WebBrowser.Interfaces;

namespace Common.WebBrowser.Helpers;

/// <summary>
/// The app's own scheme: sydalin://app/index.html serves the page embedded in this assembly as
/// Resources.Web.index.html (only the path is read), so its pages load without a server.
/// </summary>
public class SchemeHandler : ISchemeHandler, IEmbeddedResourceSchemeInfo
{
    public string SchemeName => "sydalin";

    /// <summary>
    /// Manifest resource names start with the assembly name, for example
    /// "Sydalin4.Resources.Web.page.html".
    /// </summary>
    public string ResourcesPath => ResourcesAssembly.GetName().Name + ".Resources.Web.";

    public Assembly ResourcesAssembly => typeof(SchemeHandler).Assembly;

    public IEmbeddedResourceSchemeInfo GetEmbeddedResourceSchemeInfo()
    {
        return this;
    }
}
