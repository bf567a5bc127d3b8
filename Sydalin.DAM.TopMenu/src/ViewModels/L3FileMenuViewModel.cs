using System.IO;
using Common.CustomMessageBox;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;
using Prism.Commands;
using Sydalin.DAM.Core.Managers;

namespace Sydalin.DAM.TopMenu.ViewModels
{
    /// <summary>
    /// The File menu of this edition: the catalog's items plus New Catalog, which asks for a folder
    /// and switches to a new catalog there.
    /// </summary>
    public class L3FileMenuViewModel : FileMenuViewModel
    {
        public L3FileMenuViewModel()
        {
            NewCatalogCommand = new DelegateCommand(NewCatalogCommandExecute, () => CanExecute(DAMCommands.DamFilesCommands.NewCatalog.CanExecute()));
        }

        public DelegateCommand NewCatalogCommand { get; }

        protected override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            NewCatalogCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A cancelled dialog leaves the catalog as it is, and so does a folder whose catalog cannot
        /// be opened, which the user is told of.
        /// </summary>
        private void NewCatalogCommandExecute()
        {
            string catalogPath = CatalogOperationsManager.CreateCatalogPathUsingFolderDialog("New Catalog".Translate(), string.Empty);
            if (!string.IsNullOrEmpty(catalogPath))
            {
                try
                {
                    DAMCommands.DamFilesCommands.NewCatalog.Execute(catalogPath);
                }
                catch (InvalidDataException exception)
                {
                    Log.Warning(exception);
                    CustomMessageBox.ShowDialog(new MessageBoxInfo("Can't change Catalog location".Translate(), "Catalog location didn't changed".Translate()));
                }
            }
        }
    }
}
