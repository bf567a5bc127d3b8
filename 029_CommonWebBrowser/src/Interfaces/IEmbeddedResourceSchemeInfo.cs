using System.Reflection;

namespace Common.WebBrowser.Interfaces;

public interface IEmbeddedResourceSchemeInfo
{
    /// <summary>
    /// Scheme name in URI.
    /// </summary>
    string SchemeName { get; }
        
    /// <summary>
    /// Embedded resources path.
    /// </summary>
    string ResourcesPath { get; }
            
    /// <summary>
    /// Assembly that contains embedded resources.
    /// </summary>
    Assembly ResourcesAssembly { get; }
}
