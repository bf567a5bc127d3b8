using Common.Infrastructure.Enums.Migration;

namespace Common.Infrastructure.DataModels.Migration
{
    /// <summary>
    /// How a catalog migration ended, and the catalog file it produced.
    /// </summary>
    public class MigrationResult
    {
        public MigrationResult(MigrationStatus status, string newCatalogPath = null)
        {
            Status = status;
            NewCatalogPath = newCatalogPath;
        }

        public MigrationStatus Status { get; }

        public string NewCatalogPath { get; }
    }
}
