/*
 * Holds the path of the currently open catalog file, set through SetCatalogFilePath, and derives
 * the folder that contains it on request.
 */
using System;
using System.IO;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Infrastructure.Common
{
    public class DAMCatalogPathsProvider : IDAMCatalogPathsProvider
    {
        public string CurrentCatalogFilePath { get; private set; }

        public void SetCatalogFilePath(string catalogFilePath)
        {
            CurrentCatalogFilePath = catalogFilePath;
        }

        public string GetCurrentCatalogFolderPath()
        {
            // An unset or empty path throws here rather than returning a folder, so a catalog path
            // must be set first.
            if (String.IsNullOrEmpty(CurrentCatalogFilePath))
            {
                throw new NullReferenceException("CurrentCatalogFilePath is null");
            }

            return Path.GetDirectoryName(CurrentCatalogFilePath);
        }
    }
}
