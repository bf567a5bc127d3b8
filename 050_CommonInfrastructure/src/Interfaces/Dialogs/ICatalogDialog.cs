/*
 * An async dialog that tells the user no catalog was found at the given migrated catalog path.
 */
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    public interface ICatalogDialog
    {
        Task ShowCatalogNotFoundDialogAsync(string migratedCatalogPath);
    }
}
