/*
 * Async migration dialogs. The confirm and failure dialogs return a MigrationResult for the caller
 * to act on, while the success and progress dialogs only complete. ShowProgressAsync receives the
 * migration task itself.
 */
using Common.Infrastructure.DataModels.Migration;
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Migration
{
    public interface IMigrationDialog
    {
        Task<MigrationResult> ShowConfirmMigrationAsync(string oldFolderPath);
        Task<MigrationResult> ShowMigrationFailedAsync();
        Task ShowMigrationSuccessAsync(string catalogFilePath);
        Task ShowProgressAsync(Task migrateTask);
    }
}
