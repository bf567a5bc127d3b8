using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Migration;
using Sydalin.DAM.CatalogWasNotFoundDialog;
using Sydalin.DAM.CatalogWasNotFoundDialog.ViewModels;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin4.Tests.Catalog;
using Unity;
using Xunit;

namespace Sydalin4.Tests.Screens
{
    public class CatalogNotFoundTests
    {
        [Fact]
        public async Task ACatalogThatCannotBeOpenedAsksAgainAndANewOneBecomesTheLastCatalog()
        {
            IUnityContainer container = CatalogLibraryTests.RegisterCatalogSide();
            string root = Path.Combine(TestEnvironment.AppDataFolder, "NotFound");
            Directory.CreateDirectory(root);
            string notACatalog = Path.Combine(root, "notes.sydalin");
            // The file exists but holds plain text, so it fails as a catalog instead of being
            // missing.
            File.WriteAllText(notACatalog, "not a catalog");
            // Neither the New folder nor the file exists yet; the File.Exists check below shows
            // that picking it creates the catalog.
            string newCatalog = Path.Combine(root, "New", "Catalog.sydalin");

            // The user picks a file that is no catalog first, then a new catalog.
            var answers = new Queue<string>(new[] { notACatalog, newCatalog });
            var messages = new List<string>();
            // Each showing records the dialog's message and answers with the next queued path; a
            // third showing would throw on the empty queue.
            SetShowing(window =>
            {
                var viewModel = (CatalogWasNotFoundViewModel)window.DataContext;
                messages.Add(viewModel.Message);
                viewModel.CatalogFilePath = answers.Dequeue();
            });
            try
            {
                var dialog = new CatalogDialog(container.Resolve<IDAMSettings>(), container.Resolve<IMigrator>());
                // This path is never created, so the first dialog is the one for a missing
                // catalog.
                await dialog.ShowCatalogNotFoundDialogAsync(Path.Combine(root, "Moved.sydalin"));

                Assert.Equal(2, messages.Count);
                // The second dialog still names the missing catalog, not the file that was
                // rejected.
                Assert.Contains(Path.Combine(root, "Moved.sydalin"), messages[1]);
                Assert.Equal(newCatalog, container.Resolve<IDAMSettings>().LastCatalogPath);
                Assert.True(File.Exists(newCatalog));
            }
            finally
            {
                // The handler is static, so it is cleared before another test shows a window.
                SetShowing(null);
                // The next start finds no catalog of the last session, as the other catalog tests expect.
                File.Delete(newCatalog);
            }
        }

        [Fact]
        public async Task ALastCatalogThatIsNoCatalogIsAskedForAsAMissingOneIs()
        {
            IUnityContainer container = CatalogLibraryTests.RegisterCatalogSide();
            string root = Path.Combine(TestEnvironment.AppDataFolder, "NoCatalog");
            Directory.CreateDirectory(root);
            string notACatalog = Path.Combine(root, "notes.sydalin");
            File.WriteAllText(notACatalog, "not a catalog");
            string newCatalog = Path.Combine(root, "New", "Catalog.sydalin");
            IDAMSettings settings = container.Resolve<IDAMSettings>();
            // The last session's catalog is the text file, which exists but cannot be read as a
            // catalog.
            settings.LastCatalogPath = notACatalog;
            SetShowing(window => ((CatalogWasNotFoundViewModel)window.DataContext).CatalogFilePath = newCatalog);
            try
            {
                // The start: the migration of the last catalog, then the main window's path creator.
                MigrationResult migration = await container.Resolve<IMigrator>().MigrateInitialCatalogAsync();
                // Only this Error status marks the last catalog as unreadable for the path
                // creator.
                Assert.Equal(MigrationStatus.Error, migration.Status);
                var pathCreator = new CatalogPathCreator(container.Resolve<IDAMPathsProvider>(), container.Resolve<ICatalogDialog>())
                {
                    IsLastCatalogUnreadable = migration.Status == MigrationStatus.Error
                };

                Assert.Equal(newCatalog, await pathCreator.CreateCatalogPathAsync());
                Assert.Equal(newCatalog, settings.LastCatalogPath);
            }
            finally
            {
                SetShowing(null);
                File.Delete(newCatalog);
            }
        }

        /// <summary>
        /// The test's WPF stand-in shows a dialog by handing it to Window.Showing.
        /// </summary>
        private static void SetShowing(System.Action<Window> showing)
        {
            // Showing is a public static field, hence the null target.
            typeof(Window).GetField("Showing").SetValue(null, showing);
        }
    }
}
