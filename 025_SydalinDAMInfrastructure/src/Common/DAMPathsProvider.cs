/*
 * Builds the application's file-system paths. State settings and the black list file sit under the
 * system app-data folder, while the cache and resource folders sit inside the folder of the
 * current catalog. GetSystemAppDataFolderPath, GetApplicationDataFolderName, GetPicturesFolderPath
 * and ResourcesDirectoryName are inherited from PathsProvider. The class owns one
 * DAMCatalogPathsProvider, created in the constructor, and the cache, temp and resource paths
 * throw until a catalog file path has been set on it.
 */
using System.IO;
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Infrastructure.Common
{
    public class DAMPathsProvider : PathsProvider, IDAMPathsProvider
    {
        private const string DefaultDbFolderName = "Sydalin Catalog";
        public const string DefaultDbExtension = ".sydalin";

        private string _stateSettingsDirectoryPath;
        private string _stateSettingsFilePath;

        public DAMPathsProvider(string appDataFolderName)
            : base(appDataFolderName)
        {
            CatalogPathsProvider = new DAMCatalogPathsProvider();
        }

        public DAMCatalogPathsProvider CatalogPathsProvider { get; }

        public string GetStateSettingsDirectoryPath()
        {
            string pathToAppDataFolder = GetApplicationDataFolderName();
            // The path is computed on the first call and cached in the field, so later calls
            // return that first result.
            return _stateSettingsDirectoryPath ??
                   (_stateSettingsDirectoryPath = Path.Combine(GetSystemAppDataFolderPath(), pathToAppDataFolder));
        }

        public string GetStateSettingsFilePath()
        {
            // Cached in the same way, as StateSettings.xml inside the state settings directory.
            return _stateSettingsFilePath ??
                   (_stateSettingsFilePath = Path.Combine(GetStateSettingsDirectoryPath(), "StateSettings.xml"));
        }

        public string GetBlackListFilePath()
        {
            string pathToAppDataFolder = GetApplicationDataFolderName();
            // Not cached: each call rebuilds the path as the app-data folder, the application
            // folder, then Data and black_list.dat.
            return Path.Combine(GetSystemAppDataFolderPath(), pathToAppDataFolder, "Data", "black_list.dat");
        }

        public override string GetCacheFolderPath()
        {
            // Throws NullReferenceException through the catalog provider while no catalog file
            // path is set.
            return Path.Combine(CatalogPathsProvider.GetCurrentCatalogFolderPath(), "CacheDocuments");
        }

        public override string [] GetTempDirectories()
        {
            // Each subfolder of the cache folder counts as a temp directory;
            // Directory.GetDirectories throws if the cache folder does not exist.
            return Directory.GetDirectories(GetCacheFolderPath());
        }

        public string GetAppResourcePath()
        {
            return Path.Combine(GetCacheFolderPath(), ResourcesDirectoryName);
        }

        /// <summary>
        /// With folder "D:\Photos", the result is "D:\Photos\Sydalin Catalog\Sydalin
        /// Catalog.sydalin"; empty or null input uses the Pictures folder.
        /// </summary>
        public string CreateDefaultDBCatalogFilePath(string folderPath)
        {
            string selectedDirectory = (string.IsNullOrEmpty(folderPath)) ? GetPicturesFolderPath() : folderPath;
            string catalogName = GetDefaultCatalogFolderName() + DefaultDbExtension;
            return Path.Combine(selectedDirectory, GetDefaultCatalogFolderName(), catalogName);
        }

        /// <summary>
        /// Virtual so a subclass can supply another name; the name is used both as the folder and
        /// as the catalog file name before the extension.
        /// </summary>
        protected virtual string GetDefaultCatalogFolderName()
        {
            return DefaultDbFolderName;
        }
    }
}
