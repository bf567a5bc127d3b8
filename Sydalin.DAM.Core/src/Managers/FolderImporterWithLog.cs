/*
 * Times folder imports made through the IFolderImporter interface by handing the base importer's
 * running task to the performance logger under the name "AddNewFolder". Calls made on the class
 * itself reach the base import directly and are not timed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Infrastructure.DataModels.Abstract;
using Common.Infrastructure.Logics.Loggers;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The folder importer of a run that profiles performance: each import is timed.
    /// </summary>
    public class FolderImporterWithLog : FolderImporter, IFolderImporter
    {
        public FolderImporterWithLog(IDBManager dbManager, INodeManager nodeManager)
            : base(dbManager, nodeManager)
        {
        }

        /// <summary>
        /// Explicit implementation, so only callers holding an IFolderImporter reach this wrapper.
        /// </summary>
        Task IFolderImporter.AddNewFolderAsync(IEnumerable<AddFolderParameters> foldersInfo, ProgressReporter progressReporter)
        {
            // The unqualified call binds to the inherited method, not to this explicit
            // implementation, so it does not recurse; the import has already started before the
            // logger receives its task.
            return PerformanceLogger.LogExecutionTimeAsync(AddNewFolderAsync(foldersInfo, progressReporter), "AddNewFolder");
        }
    }
}
