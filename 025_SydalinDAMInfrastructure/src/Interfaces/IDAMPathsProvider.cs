/*
 * Extends the general paths contract with catalog, state settings, black list and resource paths;
 * it exposes the concrete DAMCatalogPathsProvider type rather than its interface.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.DAM.Infrastructure.Common;

namespace Sydalin.DAM.Infrastructure.Interfaces
{
    public interface IDAMPathsProvider : IPathsProvider
    {
        DAMCatalogPathsProvider CatalogPathsProvider { get; }
        string GetStateSettingsDirectoryPath();
        string GetStateSettingsFilePath();
        string GetBlackListFilePath();
        string GetAppResourcePath();
        string CreateDefaultDBCatalogFilePath(string folderPath);
    }
}
