/*
 * Keeps an in-memory list of workspaces, each an ordered set of filter layer names, read from
 * plist files in a standard folder and a user folder. A map from workspace identifier to file path
 * lets Delete remove the backing file. Save writes a new user workspace as an XML plist,
 * FindWorkspace matches a filter list against the stored layer names, and GetWorkspaceFiltersGroup
 * turns the names back into filter DTOs through the shared filters info. The default workspace
 * identifier lives in CommonSettings. LoadWorkspaces must run first, since lookups only search the
 * list it fills.
 */
using static Common.Core.Containers.AppStorages;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.MVVM.Extensions;
using Common.Settings;
using PListNet;
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Unity;

namespace Common.Core.Storages
{
    public class WorkspacesList : IWorkspacesList
    {
        public string WorkspaceFileExt => ".lmws";
        public string WorkspaceImageFileSuffix => "@2x";
        public string WorkspaceImageFileExt => ".png";

        public string StandardWorkspacesDirectory => _pathsProvider.GetStandardWorkspacesFolderPath();
        /// <summary>
        /// The trailing backslash makes this a folder path, ready for appending image file names.
        /// </summary>
        public string StandardWorkspacesImagesDirectory => Path.Combine(StandardWorkspacesDirectory, @"Images\");

        /// <summary>
        /// Holds the file each listed workspace was loaded from or saved to, keyed by identifier,
        /// for Delete.
        /// </summary>
        private readonly Dictionary<string, string> _wsIdPathesDictionary;

        private readonly string _userWorkspacesDirectory;
        /// <summary>
        /// Static, so each new instance replaces it; the static AddFilter helpers read whichever
        /// instance set it last.
        /// </summary>
        private static IFiltersInfo _filtersInfo;
        /// <summary>
        /// Identifier of the fallback workspace used when a requested or default workspace is not
        /// in the list.
        /// </summary>
        public const string WsClearId = "empty";
        private readonly IPathsProvider _pathsProvider;
        private IFiltersGroupFactory _filtersGroupFactory;


        public string DefaultWorkspaceID { get; private set; }

        public List<WorkspaceInfo> Workspaces { get; private set; }

        [InjectionConstructor]
        public WorkspacesList(IPathsProvider pathsProvider, string wsDefaultId, IFiltersInfo filtersInfo, IFiltersGroupFactory filtersGroupFactory)
        {
            _pathsProvider = pathsProvider;
            _filtersGroupFactory = filtersGroupFactory;

            DefaultWorkspaceID = wsDefaultId;

            Workspaces = new List<WorkspaceInfo>();

            _wsIdPathesDictionary = new Dictionary<string, string>();

            _userWorkspacesDirectory = pathsProvider.GetWorkspacesFolderPath();

            _filtersInfo = filtersInfo;

            if (!Directory.Exists(_userWorkspacesDirectory))
            {
                Directory.CreateDirectory(_userWorkspacesDirectory);
            }
        }

        /// <summary>
        /// Standard workspaces go in first, sorted by Order, and user ones follow in
        /// Directory.GetFiles order. Because AddWorkspace keeps the first entry per identifier, a
        /// standard workspace wins over a user file with the same identifier.
        /// </summary>
        public void LoadWorkspaces()
        {
            LoadFromFolder(StandardWorkspacesDirectory, true, sort: true);

            LoadUserWorkspaces();

            CheckDefaultWorkspaceId();
        }

        /// <summary>
        /// Parses one plist from memory and adds it to the list; parse errors are logged and
        /// swallowed, and the stream is disposed either way. No path is recorded, so Delete cannot
        /// remove a file for it.
        /// </summary>
        public void Load(byte[] bytes, bool isStandard = false)
        {
            MemoryStream stream = null;
            try
            {
                stream = new MemoryStream(bytes);
                var dict = PList.Load(stream) as DictionaryNode;

                AddWorkspace(new WorkspaceInfo(dict, isStandard));
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
            finally
            {
                stream?.Dispose();
            }
        }

        public void LoadUserWorkspaces()
        {
            LoadFromFolder(_userWorkspacesDirectory, false);
        }

        /// <summary>
        /// Returning null on failure lets LoadFromFolder skip an unreadable file and go on with the
        /// rest.
        /// </summary>
        private WorkspaceInfo Read(Stream stream, bool isStandard = false)
        {
            try
            {
                return new WorkspaceInfo(PList.Load(stream) as DictionaryNode, isStandard);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                return null;
            }
        }

        /// <summary>
        /// Only visible filters are stored, as their type descriptions, in group order. The file
        /// name is the workspace name run through RemoveInvalidFilePathCharacters with "_" and then
        /// GetNoOverwriteFileName. The workspace is added to the list and path map while the file
        /// is still open, and its new identifier is returned.
        /// </summary>
        public string Save(string workspaceName, IFiltersGroupDTO filtersGroup)
        {
            var wsFileName = workspaceName.RemoveInvalidFilePathCharacters("_");
            var filePath = ImageFileTypes.GetNoOverwriteFileName(Path.Combine(_userWorkspacesDirectory, wsFileName + WorkspaceFileExt));
            var layers = filtersGroup.Filters.Where(f => !f.IsHidden)
                                             .Select(filter => filter.FilterType.GetDescription()).ToList();
            var wsInfo = new WorkspaceInfo(workspaceName, layers);

            Directory.CreateDirectory(_userWorkspacesDirectory);

            using (var stream = File.Create(filePath))
            {
                PList.Save(wsInfo.GetDictionaryNode(), stream, PListFormat.Xml);
                AddWorkspace(wsInfo);
                AddOrUpdateWsPath(wsInfo.Identifier, filePath);
            }

            return wsInfo.Identifier;
        }

        /// <summary>
        /// Returns false only when the identifier is not listed. Otherwise the entry is removed
        /// and, if a path is mapped and exists, that file is deleted, including a standard
        /// workspace's file. A failed file delete is logged and the method still returns true.
        /// </summary>
        public bool Delete(string workspaceId)
        {
            WorkspaceInfo wsInfo = GetWorkspace(workspaceId);
            if (wsInfo == null)
            {
                return false;
            }

            Workspaces.Remove(wsInfo);

            if (_wsIdPathesDictionary.ContainsKey(workspaceId))
            {
                var wsPath = _wsIdPathesDictionary[workspaceId];
                if (File.Exists(wsPath))
                {
                    try
                    {
                        File.Delete(wsPath);
                    }
                    catch (Exception e)
                    {
                        Log.Warning(e);
                    }
                }

                _wsIdPathesDictionary.Remove(workspaceId);
            }

            return true;
        }

        public WorkspaceInfo GetWorkspace(string workspaceId)
        {
            return Workspaces.FirstOrDefault(ws => ws.Identifier == workspaceId);
        }

        /// <summary>
        /// Matches only when both lists have the same length and the same filter type at each
        /// position. For example, stored ["A","B"] against filters of types B then A gives false,
        /// because order counts.
        /// </summary>
        private bool CompareFilters(List<string> workspaceFilters, IList<IFilterDTO> filtersForFind)
        {
            if (workspaceFilters == null || filtersForFind == null || workspaceFilters.Count != filtersForFind.Count)
            {
                return false;
            }

            // compare the filter types in order
            for (var i = 0; i < filtersForFind.Count; i++)
            {
                if (filtersForFind[i].FilterType != workspaceFilters[i].ToFilterType())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the first match in list order, so after LoadWorkspaces a standard workspace is
        /// found before a user one with the same layers.
        /// </summary>
        public WorkspaceInfo FindWorkspace(IList<IFilterDTO> filters)
        {
            foreach (WorkspaceInfo info in Workspaces)
            {
                if (CompareFilters(info.IdentifierLayers, filters))
                {
                    return info;
                }
            }

            return null;
        }

        /// <summary>
        /// Fills the setting only when it is null or empty, so a stored user choice is kept.
        /// </summary>
        private void CheckDefaultWorkspaceId()
        {
            if (string.IsNullOrEmpty(CommonSettings.Instance.DefaultWorkspaceId))
            {
                CommonSettings.Instance.DefaultWorkspaceId = DefaultWorkspaceID ?? string.Empty;
            }
        }

        /// <summary>
        /// Falls back from the stored id to the "empty" workspace and then to the first listed one,
        /// and writes the result back to the settings. With an empty list this returns null and
        /// stores null.
        /// </summary>
        public string GetDefaultWorkspaceId()
        {
            var dwsId = CommonSettings.Instance.DefaultWorkspaceId;
            var dws = GetWorkspace(dwsId) ?? GetWorkspace(WsClearId) ?? Workspaces.FirstOrDefault();
            SetDefaultWorkspaceId(dws?.Identifier);
            return dws?.Identifier;
        }

        public void SetDefaultWorkspaceId(string workspaceId)
        {
            CommonSettings.Instance.DefaultWorkspaceId = workspaceId;
        }

        /// <summary>
        /// The workspace must not be null, because IdentifierLayers is read directly. Filters keep
        /// the order of the layer names.
        /// </summary>
        public IFiltersGroupDTO GetWorkspaceFiltersGroup(WorkspaceInfo workspace, LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            var filters = new List<IFilterDTO>();

            workspace.IdentifierLayers.ForEach(x => {
                // Unknown layer names give no filter and are skipped.
                var filter = AddFilter(x, layerTypeEnum, isRaw);
                if (filter != null)
                {
                    filters.Add(filter);
                }
            });

            // remove the Luminance Contrast layer if it is not permitted
            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.LuminanceContrast))
            {
                filters.RemoveAll(f => f.FilterType == FilterType.LuminanceContrast);
            }

            var filtersGroup = _filtersGroupFactory.CreateFiltersGroupDTO();
            filtersGroup.SetFilters(filters);

            return filtersGroup;
        }

        /// <summary>
        /// If neither identifier is listed, null is passed on to the overload, which dereferences
        /// it.
        /// </summary>
        public IFiltersGroupDTO GetWorkspaceFiltersGroup(string workspaceId, LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            // find the workspace, falling back to the clear one
            var workspace = GetWorkspace(workspaceId) ?? GetWorkspace(WsClearId);

            return GetWorkspaceFiltersGroup(workspace, layerTypeEnum, isRaw);
        }

        /// <summary>
        /// Loads every file with the workspace extension into a workspace-to-path map first, so the
        /// sort can run before anything is added.
        /// </summary>
        private void LoadFromFolder(string directory, bool isStandard, bool sort = false)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }

            var workspacesData = new Dictionary<WorkspaceInfo, string>();

            foreach (var file in Directory.GetFiles(directory, "*" + WorkspaceFileExt))
            {
                var ws = Load(file, isStandard);
                if (ws != null)
                {
                    workspacesData.Add(ws.Item1, ws.Item2);
                }
            }

            if (!workspacesData.Any())
            {
                return;
            }

            if (sort)
            {
                // Orders the entries by each workspace's Order value before they are added.
                workspacesData = workspacesData.OrderBy(x => x.Key.Order).ToDictionary(p => p.Key, p => p.Value);
            }

            foreach (var wsData in workspacesData)
            {
                AddWorkspace(wsData.Key);
                // This runs even when AddWorkspace skipped a duplicate identifier, so the
                // identifier then maps to the file handled last.
                AddOrUpdateWsPath(wsData.Key.Identifier, wsData.Value);
            }
        }

        /// <summary>
        /// Pairs the parsed workspace with its path; returns null when the file is missing or
        /// cannot be parsed.
        /// </summary>
        private Tuple<WorkspaceInfo, string> Load(string file, bool isStandard = false)
        {
            if (!File.Exists(file))
            {
                return null;
            }

            using (var stream = File.OpenRead(file))
            {
                var ws = Read(stream, isStandard);

                return ws == null ? null : new Tuple<WorkspaceInfo, string>(ws, file);
            }
        }

        /// <summary>
        /// Overwrites an existing entry instead of throwing, as Dictionary.Add would on a duplicate
        /// key.
        /// </summary>
        private void AddOrUpdateWsPath(string workspaceId, string filePath)
        {
            if (_wsIdPathesDictionary.ContainsKey(workspaceId))
            {
                _wsIdPathesDictionary[workspaceId] = filePath;
            }
            else
            {
                _wsIdPathesDictionary.Add(workspaceId, filePath);
            }
        }

        /// <summary>
        /// Ignores null and any identifier already listed, so the first workspace added for an
        /// identifier stays.
        /// </summary>
        private void AddWorkspace(WorkspaceInfo workspaceInfo)
        {
            if (workspaceInfo != null && !Workspaces.Any(x => x.Identifier == workspaceInfo.Identifier))
            {
                Workspaces.Add(workspaceInfo);
            }
        }

        /// <summary>
        /// Logs, at warning level, each filter with the workspace layer name at the same index,
        /// then each of its effects. The group must not have more filters than the workspace has
        /// layers, or the indexer throws.
        /// </summary>
        private static void OutputLogInfo(IFiltersGroupDTO filtersGroup, WorkspaceInfo workspace)
        {
            int i = 0;
            filtersGroup.Filters.ToList().ForEach(x =>
            {
                Log.Warning(x.Name + " , FilterType = " + x.FilterType + " ,MIPL:" + workspace.IdentifierLayers[i]);
                x.Effects.ForEach(y =>
                {
                    var effectMIPL = (IEffectMIPL)y;
                    Log.Warning("               " + effectMIPL.ParamName + " ,Name= " + effectMIPL.ParamName + " ,EffectName = " + effectMIPL.EffectName);
                });
                ++i;
            });
        }

        /// <summary>
        /// Returns null for a layer name the filters info does not know, which the caller skips.
        /// </summary>
        private static IFilterDTO AddFilter(string filterName, LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            var filterInfo = _filtersInfo.GetAdjustmentLayerInfoByFilterName(filterName);
            if (filterInfo == null)
            {
                return null;
            }

            return AddFilter(filterInfo, layerTypeEnum, isRaw);
        }

        /// <summary>
        /// For raw input, the raw display and original names replace the normal ones when they are
        /// non-empty. Effects and sub-filters are built with the same layer type and raw flag, and
        /// sub-filters recurse through Child.
        /// </summary>
        private static IFilterDTO AddFilter(AdjustmentLayerInfo filterInfo, LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            var filterName = filterInfo.Name;
            if (isRaw && !string.IsNullOrEmpty(filterInfo.NameRaw))
            {
                filterName = filterInfo.NameRaw;
            }

            var filterNameOriginal = filterInfo.NameOriginal;
            if (isRaw && !string.IsNullOrEmpty(filterInfo.NameRawOriginal))
            {
                filterNameOriginal = filterInfo.NameRawOriginal;
            }

            var filter = new FilterDTO(filterInfo.Identifier.ToFilterType(), filterName, filterNameOriginal, 0, filterInfo.EffectsGroups);
            var effects = filterInfo.GetEffects(layerTypeEnum, isRaw);

            filter.Effects = GetEffects(effects, layerTypeEnum, isRaw);

            // add sub filters
            filter.SubFilters = GetSubFilters(filterInfo.Child, layerTypeEnum, isRaw);

            return filter;
        }

        /// <summary>
        /// Output is grouped by effect name in order of first appearance, as GroupBy keeps key and
        /// element order. Each effect goes through Clone instead of being added as is. For raw
        /// Image layers, Temperature and Tint are wrapped in NormalizedEffectDTO.
        /// </summary>
        private static List<IEffectDTO> GetEffects(List<IEffectDTO> effectsDTO, LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            var result = new List<IEffectDTO>();
            foreach (var group in effectsDTO.GroupBy(p => p.EffectName, x => x))
            {
                var effectName = group.Key;
                var effectContainer = EffectParameterFactory.GetEffectParameters(effectName);

                foreach (var effectDTO in group)
                {
                    var effect = isRaw && layerTypeEnum == LayerTypeEnum.Image && (effectDTO.ParamName == "Temperature" || effectDTO.ParamName == "Tint")
                        ? new NormalizedEffectDTO((EffectDTO)effectDTO.Clone())
                        : (EffectDTO)effectDTO.Clone();

                    result.Add(effect);
                }
            }

            return result;
        }

        /// <summary>
        /// A null child list gives null SubFilters rather than an empty collection; otherwise there
        /// is one filter per child, in order.
        /// </summary>
        private static IExtendedReadOnlyCollection<IFilterDTO> GetSubFilters(List<AdjustmentLayerInfo> subFilters,
            LayerTypeEnum layerTypeEnum, bool isRaw)
        {
            if (subFilters == null)
            {
                return null;
            }

            var subFiltersList = new List<IFilterDTO>();
            foreach (var info in subFilters)
            {
                subFiltersList.Add(AddFilter(info, layerTypeEnum, isRaw));
            }

            return subFiltersList.ToExtendedReadOnly();
        }
    }
}
