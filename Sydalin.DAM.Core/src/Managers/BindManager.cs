using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using DBCoreWinWrapper;
using Sydalin.Core.Documents;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Storages;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// Writes the edit history of the document in the editor to the catalog, as the states of its
    /// image: each history step with its saved state, oldest first, and the step in use. The files
    /// a state uses (masks, textures) are kept in the catalog's resources folder under their names.
    /// </summary>
    public class BindManager : IBindManager
    {
        private readonly DAMStorage _storage;
        private readonly IDBManager _dbManager;
        private readonly IDAMPathsProvider _pathsProvider;

        public BindManager(DAMStorage storage, IDBManager dbManager, IDAMPathsProvider pathsProvider)
        {
            _storage = storage;
            _dbManager = dbManager;
            _pathsProvider = pathsProvider;
        }

        /// <summary>
        /// Nothing is written for a document that is not the one in the editor, or whose history
        /// is where it was when last written.
        /// </summary>
        public void DocumentUpdated(string documentGuid)
        {
            SydalinImageDocument document = _storage.CurrentImageDocument;
            if (document == null || document.Guid != documentGuid || !document.GetUnsavedChangesPresent() || !_dbManager.IsCatalogOpened)
            {
                return;
            }

            IDAMImageModel image = _storage.SelectedModel?.Guid == documentGuid
                ? _storage.SelectedModel
                : _dbManager.GetImages().FirstOrDefault(catalogImage => catalogImage.Guid == documentGuid);
            if (image == null)
            {
                return;
            }

            List<IDBImageStateData> states = document.HistoryService.GetHistoryList()
                .Reverse()
                .Cast<HistoryStepInfo>()
                .Select(step => (IDBImageStateData)CreateState(document.CacheManager, step, _pathsProvider.GetAppResourcePath()))
                .ToList();
            _dbManager.SetImageStates(image, states, document.HistoryService.GetIndexOfCurrentHistoryStep());
            document.SetSaveCheckPoint();
        }

        /// <summary>
        /// The original image's step has no state file: its state is the document's default one.
        /// </summary>
        private static DBImageStateData CreateState(ICacheManager cacheManager, HistoryStepInfo step, string resourcesFolder)
        {
            Directory.CreateDirectory(resourcesFolder);
            foreach (string cachedFile in step.Resources.CachedFilesNames.Where(File.Exists))
            {
                string keptFile = Path.Combine(resourcesFolder, Path.GetFileName(cachedFile));
                try
                {
                    if (!File.Exists(keptFile))
                    {
                        File.Copy(cachedFile, keptFile);
                    }
                }
                catch (IOException) when (File.Exists(keptFile))
                {
                    // Another caller (the UI thread's step change, the zoom processing's mask
                    // caching) copied it in the meantime: that copy is kept.
                }
            }

            string stateFile = cacheManager.GetNameHistoryStepFile(step.Guid);
            return new DBImageStateData
            {
                Guid = step.Guid,
                Name = step.StepName,
                Data = !step.IsOriginal && File.Exists(stateFile) ? File.ReadAllText(stateFile) : string.Empty,
                Hash = step.Hash,
                IsOriginal = step.IsOriginal,
                CropInfo = step.SerializedCropNode ?? string.Empty,
                ImageOrientation = (long)step.ImageOrientation,
                ResourcesNames = step.Resources.CachedFilesNames.Select(name => new OSPath(Path.GetFileName(name))).ToList()
            };
        }
    }
}
