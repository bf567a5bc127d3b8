/*
 * Acts as the application-level entry point for presets: storage queries, deletion, copying and
 * favorites pass straight to the injected IPresetsStorage, while creating presets, preview updates
 * and DCP checks go through IPresetsManager together with the layers manager. Several operations
 * also send an analytics event tagged with the trial flag from LicenseChecker. SetPreset is the
 * only method with logic of its own: it applies a preset to the document's current layer, skips
 * reapplying an unchanged one, and records a history step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static Common.Core.Containers.AppStorages;
using Common.Core.DataModels;
using Common.Core.Enums;
using Common.Core.Extensions;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.History;
using Common.Core.Models.Presets;
using Common.Core.Processing;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;
using Common.Licensing.Models;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using MiplWrapper;
using Unity;
using Unity.Resolution;

namespace Common.Core.Services
{
    public class PresetsService : IPresetsService
    {
        private readonly IPresetsStorage _presetsStorage;
        private readonly IPresetsManager _presetsManager;
        private readonly ILayersManager _layersManager;
        private readonly IAnalyticsHelper _analyticsHelper;

        /// <summary>
        /// Unity builds the service through this constructor. Storage, manager and layers manager
        /// are checked for null here, so a missing registration fails at construction; the
        /// analytics helper is stored as given.
        /// </summary>
        [InjectionConstructorAttribute]
        public PresetsService(IPresetsManager presetsManager, IPresetsStorage presetsStorage, 
            ILayersManager layersManager, IAnalyticsHelper analyticsHelper)
        {
            _presetsStorage = presetsStorage.OrThrowIfNull(nameof(presetsStorage));
            _presetsManager = presetsManager.OrThrowIfNull(nameof(presetsManager));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _analyticsHelper = analyticsHelper;
        }

        public void StopUpdatePresetPreview()
        {
            _presetsManager.StopUpdatePresetPreview();
        }

        public IFiltersGroupDTO SavePreset(IImageDocument document, string newPresetName, bool saveDcp = true)
        {
            // The PresetCreated event goes out before the save is attempted, so it is sent even
            // when AddNewPreset then returns null.
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.PresetCreated,
                         LicenseChecker.Instance.IsTrial);

            return _presetsManager.AddNewPreset(document, _layersManager, _presetsStorage, newPresetName, saveDcp);
        }

        public bool IsDcpPresentInCurrentFilters(IImageDocument document)
        {
            return _presetsManager.IsDcpPresentInCurrentFilters(document, _layersManager);
        }

        public IFiltersGroupDTO UpdatePresetFromFile(string path, string name, int idGroup)
        {
            // The preset is read from the file first, then storage replaces its stored entry that
            // has the same uuid in group idGroup, and whatever storage returns is passed back.
            var presetData = _presetsStorage.GetPresetFromFile(path, name, idGroup);
            return _presetsStorage.UpdatePresetByUuid(presetData, idGroup);
        }

        public IFiltersGroupDTO GetPreset(int idPreset)
        {
            return _presetsStorage.GetPreset(idPreset);
        }

        public void SetPreset(IImageDocument document, ILayersManager layersManager, IFiltersGroupDTO presetData, HistoryService historyService, string historyStepDescription)
        {
            // Cancellation through the document's CancellationToken ends the method quietly at
            // whatever step it reached; every other exception propagates to the caller.
            try
            {
                // The null-conditional reads let a missing document fall through to the early
                // return below instead of throwing.
                var currentLayer = document?.CurrentLayer;

                if (document?.ProcessingManager == null || currentLayer == null)
                {
                    return;
                }

                // Reapplying is skipped only when the layer already holds a group with the same
                // uuid and has not been edited since; a modified layer gets the preset applied
                // again.
                if (CheckIsPresetAllreadySet(presetData, currentLayer))
                {
                    return;
                }

                // The update runs through the layersManager argument, not the injected one. A null
                // presetData still reaches it, but the method then returns before any history step
                // or analytics.
                layersManager?.UpdateFilterGroup(document, document.CurrentLayer.ID, presetData, document.CancellationToken);

                if (presetData is null)
                {
                    return;
                }

                // The history step is added only after the layer's filter group has been replaced,
                // so a cancelled update leaves no step behind.
                historyService?.AddStep(historyStepDescription, document.CancellationToken);

                var presetGroupName = presetData.Name;

                _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.PresetSelected,
                    LicenseChecker.Instance.IsTrial, presetGroupName);
            }
            catch (OperationCanceledException)
            {
                
            }
        }

        private static bool CheckIsPresetAllreadySet(IFiltersGroupDTO presetData, ILayer layer)
        {
            // Both conditions are needed: for a layer whose group uuid equals the preset's uuid,
            // IsPresetChanged false gives true and IsPresetChanged true gives false. A null preset
            // always gives false.
            return presetData != null && layer.FiltersGroup.Uuid == presetData.Uuid && layer.IsPresetChanged == false;
        }

      

        public void GetPreviewForPreset(PresetUpdateDTO updateDTO)
        {
            _presetsManager.GetPreviewImage(updateDTO);
        }

        public IFiltersGroupDTO GetPreset(string uuid)
        {
            return _presetsStorage.GetPresetByUuid(uuid);
        }

        public int GetPresetPositionInGroup(string uuid, int idGroup)
        {
            return _presetsStorage.GetPresetPositionInGroup(uuid, idGroup);
        }

        public AddPresetGroupResult AddNewGroup(string fileName)
        {
            var result = _presetsStorage.AddNewGroup(fileName);

            // The name is looked up after the add so the event can carry it; when no group has
            // result.GroupID, for example -1 after a rejected file, the event is sent with a null
            // name.
            string groupName = GetGroups().FirstOrDefault(g => g.Id == result.GroupID)?.Name;
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.AddCustomPresetpack,
                LicenseChecker.Instance.IsTrial, groupName);

            return result;
        }

        public void DeleteGroup(GroupPreset group)
        {
            _presetsStorage.DeleteGroup(group);
        }

        public void DeletePreset(IFiltersGroupDTO preset)
        {
            _presetsStorage.DeletePreset(preset);
        }

        public void CopyPreset(IFiltersGroupDTO preset, string newPlacePath)
        {
            _presetsStorage.CopyPreset(preset, newPlacePath);
        }

        public IEnumerable<IFiltersGroupDTO> GetGroupPreset(int idGroup)
        {
            // A PresetsCategorySelected event is sent on every call, with a null name when idGroup
            // matches no group, before the presets are read.
            string groupName = GetGroups().FirstOrDefault(g => g.Id == idGroup)?.Name;
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.PresetsCategorySelected,
                LicenseChecker.Instance.IsTrial, groupName);

            return _presetsStorage.GetPresetsGroup(idGroup);
        }

        public IEnumerable<GroupPreset> GetGroups()
        {
            return _presetsStorage.GetGroups();
        }

        public void UpdatePresetFavorite(string uuid, bool isFavorite)
        {
            _presetsStorage.UpdatePresetFavorite(uuid, isFavorite);
        }

        public string GetGroupDisplayName(string name)
        {
          return _presetsStorage.GetGroupDisplayName(name);
        }

        public bool IsUserPresetExist(string presetName)
        {
            return _presetsStorage.IsUserPresetExist(presetName);
        }
    }
}
