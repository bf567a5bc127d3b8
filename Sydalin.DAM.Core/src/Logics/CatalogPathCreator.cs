using System.IO;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces.Dialogs;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Core.Logics
{
    /// <summary>
    /// Opens the catalog of the last session; with none, a new one in the folder given (or in
    /// Pictures). A last catalog that is gone, or that is no catalog, is handed to the
    /// catalog-not-found dialog.
    /// </summary>
    public class CatalogPathCreator : ICatalogPathCreator
    {
        private readonly IDAMPathsProvider _pathsProvider;
        private readonly ICatalogDialog _catalogDialog;
        private readonly string _catalogFolderPath;

        public CatalogPathCreator(IDAMPathsProvider pathsProvider, ICatalogDialog catalogDialog)
            : this(pathsProvider, catalogDialog, null)
        {
        }

        /// <summary>
        /// A catalog folder given (onboarding's choice) makes a new catalog there.
        /// </summary>
        public CatalogPathCreator(IDAMPathsProvider pathsProvider, ICatalogDialog catalogDialog, string catalogFolderPath)
        {
            _pathsProvider = pathsProvider;
            _catalogDialog = catalogDialog;
            _catalogFolderPath = catalogFolderPath;
        }

        /// <summary>
        /// True when the start's migration found the last catalog's file to be no catalog.
        /// </summary>
        public bool IsLastCatalogUnreadable { get; set; }

        public async Task<string> CreateCatalogPathAsync()
        {
            IDAMSettings settings = SettingsProvider.DAMSettings;
            string catalogPath = settings.LastCatalogPath;
            if (!string.IsNullOrEmpty(_catalogFolderPath) || string.IsNullOrEmpty(catalogPath))
            {
                catalogPath = _pathsProvider.CreateDefaultDBCatalogFilePath(_catalogFolderPath);
            }
            else if (!File.Exists(catalogPath) || IsLastCatalogUnreadable)
            {
                // The dialog stores the catalog the user finds or makes, or quits the program.
                await _catalogDialog.ShowCatalogNotFoundDialogAsync(catalogPath);
                catalogPath = settings.LastCatalogPath;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(catalogPath));
            settings.LastCatalogPath = catalogPath;
            _pathsProvider.CatalogPathsProvider.SetCatalogFilePath(catalogPath);
            return catalogPath;
        }
    }
}
