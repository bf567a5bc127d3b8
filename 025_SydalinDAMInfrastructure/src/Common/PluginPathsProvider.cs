/*
 * Plugin variant of DAMPathsProvider that keeps its cache in a fixed PluginCache folder under app
 * data, so it needs no open catalog.
 */
using System.IO;

namespace Sydalin.DAM.Infrastructure.Common
{
    public class PluginPathsProvider : DAMPathsProvider
    {
        public PluginPathsProvider(string appDataFolderName)
            : base(appDataFolderName)
        {
        }

        public override string GetCacheFolderPath()
        {
            return Path.Combine(GetSystemAppDataFolderPath(), GetApplicationDataFolderName(), "PluginCache");
        }
    }
}
