/*
 * Contract for tracking the current catalog file path and resolving its folder.
 */
namespace Sydalin.DAM.Infrastructure.Interfaces
{
    public interface IDAMCatalogPathsProvider
    {
        string CurrentCatalogFilePath { get; }

        string GetCurrentCatalogFolderPath();

        void SetCatalogFilePath(string catalogFilePath);
    }
}
