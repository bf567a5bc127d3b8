/*
 * Declares the preset store: groups and their display names, and presets by numeric id or uuid. It
 * also covers presets within a group, favorites, reading a preset from a file, and replacing a
 * preset by uuid.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using System.Collections.Generic;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Provides methods for interact with presets in application
    /// </summary>
    public interface IPresetsStorage
    {
        AddPresetGroupResult AddNewGroup(string fileName);

        /// <summary>
        /// Takes a name, a source preset and a double amount, and returns the new IFiltersGroupDTO.
        /// </summary>
        IFiltersGroupDTO AddNewPreset(string newPresetName, IFiltersGroupDTO preset, double amount);

        void CopyPreset(IFiltersGroupDTO preset, string newPlacePath);

        void DeleteGroup(GroupPreset group);

        void DeletePreset(IFiltersGroupDTO preset);

        IEnumerable<GroupPreset> GetGroups();

        IFiltersGroupDTO GetPreset(int idPreset);

        IFiltersGroupDTO GetPresetByUuid(string uuid);

        int GetPresetPositionInGroup(string uuid, int idGroup);

        IEnumerable<IFiltersGroupDTO> GetPresetsGroup(int idGroup);

        void LoadPresetsFromStorage();

        void UpdatePresetFavorite(string uuid, bool isFavorite);

        IFiltersGroupDTO GetPresetFromFile(string pathToFile, string presetName, int idGroup);

        IFiltersGroupDTO UpdatePresetByUuid(IFiltersGroupDTO preset, int idGroup);

        bool IsUserPresetExist(string presetName);

        string GetGroupDisplayName(string name);
    }
}
