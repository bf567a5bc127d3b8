using System.IO;
using System.Threading.Tasks;
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;
using Unity;

namespace Sydalin4.Core.Migration
{
    /// <summary>
    /// Opens the catalog that the start's migration has just made from the previous version's one;
    /// it becomes the current and the last catalog.
    /// </summary>
    public class MigrationCatalogPathCreator : ICatalogPathCreator
    {
        private readonly string _catalogPath;

        public MigrationCatalogPathCreator(string catalogPath)
        {
            _catalogPath = catalogPath;
        }

        public Task<string> CreateCatalogPathAsync()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_catalogPath));
            SettingsProvider.DAMSettings.LastCatalogPath = _catalogPath;
            IOContainer.Instance.Resolve<IDAMPathsProvider>().CatalogPathsProvider.SetCatalogFilePath(_catalogPath);
            return Task.FromResult(_catalogPath);
        }
    }
}
