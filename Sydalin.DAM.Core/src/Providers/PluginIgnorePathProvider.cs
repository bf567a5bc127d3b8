using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Providers
{
    /// <summary>
    /// The paths the plug-in mode leaves out; no member of it is called yet.
    /// </summary>
    public class PluginIgnorePathProvider : IIgnorePathsProvider
    {
    }
}
