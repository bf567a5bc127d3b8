/*
 * Settings migrate synchronously, while the initial catalog and the catalog at a given new path
 * migrate asynchronously and each report a MigrationResult.
 */
using Common.Infrastructure.DataModels.Migration;
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Migration
{
    public interface IMigrator
    {        
        void MigrateSettings();
        Task<MigrationResult> MigrateInitialCatalogAsync();
        Task<MigrationResult> MigrateCatalogAsync(string newCatalogFilePath);
    }
}
