/*
 * Keeps the preset groups: a group is added with its flags and image path and gets an int back,
 * and it can be looked up by name or by that int, removed, listed, or mapped to names.
 */
using Common.Core.DataModels;
using System.Collections.Generic;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// The groups that presets are shown in.
    /// </summary>
    public interface IGroupPresetNamesCollection
    {
        GroupPreset GetGroup(string groupName);

        string GetGroupDisplayName(string name);

        int Add(string groupName, bool isStandartPreset, bool isHidden, bool isCanDelete, string pathToImage, string pathToPresetsGroup = "");

        void Remove(GroupPreset group);

        string ToString(int value);

        GroupPreset GetGroupPreset(int value);

        IEnumerable<GroupPreset> GetAllGroupPresets();

        Dictionary<int, string> GetMainDirectoryNames();
    }
}
