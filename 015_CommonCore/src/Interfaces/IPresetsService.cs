/*
 * Declares the application-facing preset operations: groups, lookup by numeric id or uuid,
 * position in a group, favorites, saving from a document, applying to a document and updating from
 * a file. Many members share names with IPresetsStorage. SavePreset, SetPreset and
 * IsDcpPresentInCurrentFilters work against an IImageDocument.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.History;
using System.Collections.Generic;

namespace Common.Core.Interfaces
{
    public interface IPresetsService
    {
        AddPresetGroupResult AddNewGroup(string fileName);

        void CopyPreset(IFiltersGroupDTO preset, string newPlacePath);

        void DeleteGroup(GroupPreset group);

        void DeletePreset(IFiltersGroupDTO preset);

        string GetGroupDisplayName(string name);

        IEnumerable<IFiltersGroupDTO> GetGroupPreset(int idGroup);

        IEnumerable<GroupPreset> GetGroups();

        IFiltersGroupDTO GetPreset(int idPreset);

        /// <summary>
        /// Get prest for current storage by id
        /// </summary>
        IFiltersGroupDTO GetPreset(string uuid);

        int GetPresetPositionInGroup(string uuid, int idGroup);

        void GetPreviewForPreset(PresetUpdateDTO updateDTO);

        bool IsDcpPresentInCurrentFilters(IImageDocument document);

        bool IsUserPresetExist(string presetName);

        IFiltersGroupDTO SavePreset(IImageDocument document, string newPresetName, bool saveDcp = true);

        /// <summary>
        /// Takes the layers manager, a HistoryService and the text for the history step as
        /// arguments, alongside the document and preset.
        /// </summary>
        void SetPreset(IImageDocument document, ILayersManager layersManager, IFiltersGroupDTO presetData, HistoryService historyService, string historyStepDescription);

        void StopUpdatePresetPreview();

        void UpdatePresetFavorite(string uuid, bool isFavorite);

        IFiltersGroupDTO UpdatePresetFromFile(string path, string name, int idGroup);
    }
}
