using System;
using System.IO;
using System.Threading.Tasks;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using DBCoreWinWrapper;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Core.Migration
{
    /// <summary>
    /// Brings a catalog file to the running program's version: an existing catalog is read and
    /// written back, a missing one is made. Built before the settings are loaded, so it reads them
    /// only when asked to migrate.
    /// </summary>
    public class DAMMigrator : IMigrator
    {
        private readonly IDAMPathsProvider _pathsProvider;

        public DAMMigrator(IDAMPathsProvider pathsProvider)
        {
            _pathsProvider = pathsProvider;
        }

        /// <summary>
        /// Makes the settings folder, where the settings are loaded from and saved to.
        /// </summary>
        public void MigrateSettings()
        {
            Directory.CreateDirectory(_pathsProvider.GetStateSettingsDirectoryPath());
        }

        /// <summary>
        /// Migrates the last session's catalog; with none on disk there is nothing to migrate.
        /// </summary>
        public Task<MigrationResult> MigrateInitialCatalogAsync()
        {
            string lastCatalogPath = SettingsProvider.DAMSettings.LastCatalogPath;
            if (string.IsNullOrEmpty(lastCatalogPath) || !File.Exists(lastCatalogPath))
            {
                return Task.FromResult(new MigrationResult(MigrationStatus.MigratedNotNeed));
            }

            return MigrateCatalogAsync(lastCatalogPath);
        }

        /// <summary>
        /// OpenExisting for a catalog read and written back, CreateNewCatalog for a catalog made at
        /// the path, Error for a file that is not a catalog or a path that cannot be written.
        /// </summary>
        public Task<MigrationResult> MigrateCatalogAsync(string newCatalogFilePath)
        {
            return Task.Run(() =>
            {
                bool isExisting = File.Exists(newCatalogFilePath);
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(newCatalogFilePath));
                    using (new DBReactorWrapper(newCatalogFilePath, ApplicationHelper.Instance.AppInfo.AppVersion.Major))
                    {
                    }
                }
                catch (Exception exception)
                {
                    Log.Warning(exception);
                    return new MigrationResult(MigrationStatus.Error);
                }

                return new MigrationResult(isExisting ? MigrationStatus.OpenExisting : MigrationStatus.CreateNewCatalog, newCatalogFilePath);
            });
        }
    }
}
