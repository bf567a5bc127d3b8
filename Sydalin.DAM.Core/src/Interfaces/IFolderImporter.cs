using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Infrastructure.DataModels.Abstract;
using Sydalin.DAM.Core.DataModels;

namespace Sydalin.DAM.Core.Interfaces
{
    public interface IFolderImporter
    {
        /// <summary>
        /// Catalogs the folders' image files and adds the folders' nodes; the reporter is told the
        /// number of files and each one done.
        /// </summary>
        Task AddNewFolderAsync(IEnumerable<AddFolderParameters> foldersInfo, ProgressReporter progressReporter);
    }
}
