/*
 * Outcomes of a catalog migration, with Error as 0 and so as the default value.
 */
namespace Common.Infrastructure.Enums.Migration
{
    public enum MigrationStatus
    {
        Error,

        MigratedOk,

        MigratedNotNeed,

        CreateNewCatalog,

        Cancel,

        OpenExisting
    }
}
