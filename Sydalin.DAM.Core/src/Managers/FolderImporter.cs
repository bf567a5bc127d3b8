/*
 * Imports folders in two phases. The image files are found and catalogued on a thread-pool thread,
 * with progress reported for each file. After that the folder nodes are added to the tree on the
 * caller's context. Both phases go through the folders in the same order, so the catalogued
 * results line up with the parameters by index. The start and finish import events are published
 * only when at least one folder asks for them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Files.Helpers;
using Common.Infrastructure.DataModels.Abstract;
using Common.Infrastructure.Logics;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Models.Nodes;
using static Common.Infrastructure.Events.UIEvents;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Catalogs folders with their image files off the UI thread, then adds their nodes to the
    /// library tree.
    /// </summary>
    public class FolderImporter : IFolderImporter
    {
        private readonly IDBManager _dbManager;
        private readonly INodeManager _nodeManager;

        public FolderImporter(IDBManager dbManager, INodeManager nodeManager)
        {
            _dbManager = dbManager;
            _nodeManager = nodeManager;
        }

        public async Task AddNewFolderAsync(IEnumerable<AddFolderParameters> foldersInfo, ProgressReporter progressReporter)
        {
            // Taken once into a list, because the folders are counted and indexed twice, before
            // and after the await.
            List<AddFolderParameters> folders = foldersInfo.ToList();
            bool isImportNotified = folders.Any(folder => folder.IsImportNotified);
            if (isImportNotified)
            {
                EventContainer.EventInstance.EventAggregator.GetEvent<StartImportFolder>().Publish();
            }

            // Only cataloguing runs off the caller's thread. Nodes are added and selected after
            // the await, back on the caller's context.
            List<(string folderPath, List<string> imagePaths)> catalogued = await Task.Run(() => CatalogFolders(folders, progressReporter));

            // Item i of catalogued belongs to folders[i], because CatalogFolders adds exactly one
            // item for each folder, in the same order.
            for (int index = 0; index < folders.Count; index++)
            {
                // The paths passed on are the catalog's own, so the nodes agree with what
                // GetFolders and GetImages give later.
                FolderNodeModel folderNode = _nodeManager.AddFolderNode(folders[index].ParentFolder, catalogued[index].folderPath, catalogued[index].imagePaths);
                if (folders[index].SelectAfterAdding)
                {
                    // When several folders ask to be selected, the last of them stays selected.
                    _nodeManager.NodeNavigator.SetCurrentNode(folderNode);
                }
            }

            if (isImportNotified)
            {
                EventContainer.EventInstance.EventAggregator.GetEvent<FinishImportFolder>().Publish();
            }
        }

        /// <summary>
        /// Gives each folder's path and its images' paths as the catalog holds them.
        /// </summary>
        private List<(string folderPath, List<string> imagePaths)> CatalogFolders(List<AddFolderParameters> folders, ProgressReporter progressReporter)
        {
            // All folders are listed before any is catalogued, so the total is known before the
            // first ReportProgress.
            List<List<string>> filesOfFolders = folders.Select(GetImageFiles).ToList();
            progressReporter.SetTotalCount(filesOfFolders.Sum(files => files.Count));

            List<(string folderPath, List<string> imagePaths)> catalogued = new List<(string folderPath, List<string> imagePaths)>();
            for (int index = 0; index < folders.Count; index++)
            {
                // The path returned by the catalog is kept rather than the one requested; a folder
                // catalogued already is handed back.
                string folderPath = _dbManager.AddFolder(folders[index].FolderPath).DbPath.Path.WinPath;
                List<string> imagePaths = new List<string>();
                foreach (string file in filesOfFolders[index])
                {
                    imagePaths.Add(_dbManager.AddImage(file).FilePath);
                    // One step for each file. For folders holding 3 and 5 files, the total is 8
                    // and eight steps of 1 are reported.
                    progressReporter.ReportProgress(1);
                }

                catalogued.Add((folderPath, imagePaths));
            }

            return catalogued;
        }

        private static List<string> GetImageFiles(AddFolderParameters folder)
        {
            if (folder.CreateOnDisk)
            {
                // Done before the search, so a folder that has to be made exists for the search.
                Directory.CreateDirectory(folder.FolderPath);
            }

            List<string> files = ImageFileTypes.GetCorrectImagePaths(folder.FolderPath);
            // Trimming the trailing separator lets "C:\Photos\" match Path.GetDirectoryName
            // results such as "C:\Photos", so only files placed directly in the folder are kept.
            string folderPath = folder.FolderPath.TrimEnd(Path.DirectorySeparatorChar);
            return folder.IncludeSubfolders
                ? files
                : files.Where(file => Path.GetDirectoryName(file) == folderPath).ToList();
        }
    }
}
