/*
 * Runs the start's migration sequence against the catalog-side container. Settings are migrated
 * first, then a catalog path the test never creates, then the initial migration that reads the
 * last catalog path. Finally the path creator opens that catalog. The shared settings object's
 * LastCatalogPath is changed on the way and restored in the finally block.
 */
using System.IO;
using System.Threading.Tasks;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Interfaces.Migration;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin4.Core.Migration;
using Sydalin4.Tests.Catalog;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Shell
{
    public class StartMigrationTests
    {
        /// <summary>
        /// The start's migration steps: the settings folder is made and the settings read; the
        /// last session's catalog is migrated and the main window opens the catalog the migration
        /// gives.
        /// </summary>
        [Fact]
        public async Task TheLastCatalogIsMigratedAndOpened()
        {
            IUnityContainer container = CatalogLibraryTests.RegisterCatalogSide();
            IDAMPathsProvider pathsProvider = container.Resolve<IDAMPathsProvider>();
            IMigrator migrator = container.Resolve<IMigrator>();
            IDAMSettings settings = SettingsProvider.DAMSettings;
            string lastCatalogPath = settings.LastCatalogPath;
            string catalogPath = Path.Combine(TestEnvironment.AppDataFolder, "migration", "Sydalin Catalog.sydalin");
            try
            {
                migrator.MigrateSettings();
                Assert.True(Directory.Exists(pathsProvider.GetStateSettingsDirectoryPath()));
                // For this path the status is CreateNewCatalog; the test creates no file there.
                Assert.Equal(MigrationStatus.CreateNewCatalog, (await migrator.MigrateCatalogAsync(catalogPath)).Status);
                settings.LastCatalogPath = catalogPath;
                // A separate DAMSettings read from disk shows the new value was saved, not only
                // held in memory.
                var savedSettings = new DAMSettings(pathsProvider);
                savedSettings.Load();
                Assert.Equal(catalogPath, savedSettings.LastCatalogPath);

                // With LastCatalogPath set, the initial migration opens that catalog instead of
                // making a new one.
                MigrationResult result = await migrator.MigrateInitialCatalogAsync();
                Assert.Equal(MigrationStatus.OpenExisting, result.Status);
                Assert.Equal(catalogPath, result.NewCatalogPath);

                string opened = await new MigrationCatalogPathCreator(result.NewCatalogPath).CreateCatalogPathAsync();
                Assert.Equal(catalogPath, opened);
                // Opening also makes this path the provider's current catalog.
                Assert.Equal(catalogPath, pathsProvider.CatalogPathsProvider.CurrentCatalogFilePath);
            }
            finally
            {
                settings.LastCatalogPath = lastCatalogPath;
            }
        }
    }
}
