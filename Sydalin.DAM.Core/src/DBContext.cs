using Common.Infrastructure.Logics;
using DBCoreWinWrapper;

namespace Sydalin.DAM.Core
{
    /// <summary>
    /// The open catalog: one reactor on the catalog file at a time. Closing writes the catalog.
    /// </summary>
    public class DBContext
    {
        public DBReactorWrapper Reactor { get; private set; }

        public string CatalogPath { get; private set; }

        /// <summary>
        /// A catalog open already is closed first; a missing file starts a new catalog there.
        /// </summary>
        public void Open(string catalogPath)
        {
            Close();
            // The catalog records the major version of the program that writes it.
            Reactor = new DBReactorWrapper(catalogPath, ApplicationHelper.Instance.AppInfo.AppVersion.Major);
            CatalogPath = catalogPath;
        }

        public void Close()
        {
            Reactor?.Dispose();
            Reactor = null;
            CatalogPath = null;
        }
    }
}
