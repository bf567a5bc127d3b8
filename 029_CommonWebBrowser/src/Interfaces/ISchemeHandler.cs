/*
 * Provides the embedded-resource scheme description that GetCefSettings uses to build its custom
 * scheme.
 */
namespace Common.WebBrowser.Interfaces;

public interface ISchemeHandler
{
    IEmbeddedResourceSchemeInfo GetEmbeddedResourceSchemeInfo();
}
