using Sydalin.DAM.Core.Interfaces;

namespace Sydalin.DAM.Core.Providers
{
    /// <summary>
    /// The paths the catalog side leaves out, those of the catalog at the file path given; no
    /// member of it is called yet.
    /// </summary>
    public class IgnorePathsProvider : IIgnorePathsProvider
    {
        public IgnorePathsProvider(string catalogFilePath)
        {
            CatalogFilePath = catalogFilePath;
        }

        public string CatalogFilePath { get; }
    }
}
