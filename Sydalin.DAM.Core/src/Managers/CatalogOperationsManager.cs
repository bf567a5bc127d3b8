using System.Windows.Forms;
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.DAM.Infrastructure.Interfaces;
using Unity;

namespace Sydalin.DAM.Core.Managers
{
    public class CatalogOperationsManager
    {
        /// <summary>
        /// Asks for the folder of a new catalog; gives the catalog's file path in that folder
        /// (folder\Sydalin Catalog\Sydalin Catalog.sydalin), or null when the dialog was cancelled.
        /// </summary>
        public static string CreateCatalogPathUsingFolderDialog(string description, string selectedPath)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { Description = description, SelectedPath = selectedPath })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                return IOContainer.Instance.Resolve<IDAMPathsProvider>().CreateDefaultDBCatalogFilePath(dialog.SelectedPath);
            }
        }
    }
}
