using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Logics;
using Sydalin.DAM.CatalogWasNotFoundDialog.Views;
using Sydalin.DAM.Core.Settings;
using System.Threading.Tasks;
using CatalogWasNotFoundViewModel = Sydalin.DAM.CatalogWasNotFoundDialog.ViewModels.CatalogWasNotFoundViewModel;

namespace Sydalin.DAM.CatalogWasNotFoundDialog
{
    /// <summary>
    /// Shows the catalog-not-found dialog and either stores the chosen catalog path in settings or
    /// exits the application.
    /// </summary>
    public class CatalogDialog : ICatalogDialog
    {
        private readonly IDAMSettings _settings;

        private readonly IMigrator _migrator;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="migrator"></param>
        public CatalogDialog(IDAMSettings settings, IMigrator migrator)
        {
            _settings = settings;
            _migrator = migrator;
        }

        /// <summary>
        /// In case if the catalog was moved to a different location, the user will see a dialog
        /// asking what to do, in this case 3 options will be offered: Find an existing catalog,
        /// Create new catalog, Exit.
        /// (For case when the catalog doesn't exist)
        /// </summary>
        /// <param name="oldCatalogPath"></param>
        /// <returns></returns>
        public async Task ShowCatalogNotFoundDialogAsync(string oldCatalogPath)
        {
            var viewModel = new CatalogWasNotFoundViewModel(oldCatalogPath);
            var dialog = new CatalogWasNotFoundView() { DataContext = viewModel };
            // Blocks until the window closes; the chosen path is read from the view model only
            // afterwards.
            dialog.ShowDialog();

            string catalogPath = viewModel.CatalogFilePath;

            // An empty path means the window closed without a choice (Quit or the title-bar
            // close), so the application exits.
            if (!string.IsNullOrEmpty(catalogPath))
            {
                var result = await _migrator.MigrateCatalogAsync(catalogPath);
                switch (result.Status)
                {
                    case MigrationStatus.Cancel:
                    case MigrationStatus.Error:
                        // Recursion shows a fresh dialog for the same missing path; each cancel or
                        // failure adds one nested call until the user picks a working catalog or
                        // quits.
                        await ShowCatalogNotFoundDialogAsync(oldCatalogPath);
                        return;
                    case MigrationStatus.MigratedOk:
                        // A successful migration may move the catalog, so the migrated path
                        // replaces the chosen one.
                        catalogPath = result.NewCatalogPath;
                        break;
                    default:
                        break;
                }

                // Any status other than Cancelled, Fail or Success keeps the path the user chose.
                _settings.LastCatalogPath = catalogPath;
            }
            else
            {
                ApplicationHelper.ForceExit();
            }
        }
    }
}
