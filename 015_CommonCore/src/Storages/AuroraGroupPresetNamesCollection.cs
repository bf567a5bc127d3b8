/*
 * Holds the catalogue of preset groups: built-in groups named after enum values, two of them gated
 * by permissions, plus four fixed special groups built in the constructor. Groups are looked up by
 * name or id through GetGroup and GetGroupPreset, which search the editable list before the fixed
 * one. Add and Remove change only the editable list. GetMainDirectoryNames and the two static
 * switch helpers map each enum value to a folder name and an image resource name.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;

namespace Common.Core.Storages
{
    public class AuroraGroupPresetNamesCollection : IGroupPresetNamesCollection
    {
        /// <summary>
        /// Holds the enum-backed groups plus any added at runtime; it is the only list that Add and
        /// Remove change.
        /// </summary>
        private readonly List<GroupPreset> _data;
        /// <summary>
        /// Holds the four special groups (all, favorite, user, more); nothing after the constructor
        /// changes this list.
        /// </summary>
        private readonly List<GroupPreset> _fixedData;

        /// <summary>
        /// These four names are the only ones that GetGroupDisplayName translates.
        /// </summary>
        private string _groupNameAll => "All Aurora HDR Looks";
        private string _groupNameFavorite => "Favorite";
        private string _groupNameUser => "User Aurora HDR Looks";
        private string _groupNameMore => "More Aurora HDR Looks...";

        public AuroraGroupPresetNamesCollection()
        {
            _data = new List<GroupPreset>();
            _fixedData = new List<GroupPreset>();

            // Each built-in group uses its enum value as id, the flags true, false, false, and an
            // image resource name from GroupConvertToResourceName.
            _data.Add(new GroupPreset((int)AuroraGroupPresets.Essentials,
                GetGroupDisplayName("Essential"), true, false, false,
                GroupConvertToResourceName(AuroraGroupPresets.Essentials), ""));
            _data.Add(new GroupPreset((int)AuroraGroupPresets.Landscape, GetGroupDisplayName("Landscape"), true, false, false,
                GroupConvertToResourceName(AuroraGroupPresets.Landscape), ""));
            _data.Add(new GroupPreset((int)AuroraGroupPresets.Architecture, GetGroupDisplayName("Architecture"), true, false,
                false, GroupConvertToResourceName(AuroraGroupPresets.Architecture), ""));
            _data.Add(new GroupPreset((int)AuroraGroupPresets.Dramatic, GetGroupDisplayName("Dramatic"), true, false, false,
                GroupConvertToResourceName(AuroraGroupPresets.Dramatic), ""));
            _data.Add(new GroupPreset((int)AuroraGroupPresets.Artistic, GetGroupDisplayName("Artistic"), true, false, false,
                GroupConvertToResourceName(AuroraGroupPresets.Artistic), ""));

            // The next two groups are added only when their permission is enabled; the group after
            // them is always added.
            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.TreyRatcliffPresets))
                _data.Add(new GroupPreset((int)AuroraGroupPresets.TreyRatcliff, GetGroupDisplayName("Jordan Blake Looks"), true,
                    false, false, GroupConvertToResourceName(AuroraGroupPresets.TreyRatcliff), ""));

            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.SergeRamelliPresets))
                _data.Add(new GroupPreset((int)AuroraGroupPresets.SergeRamelli, GetGroupDisplayName("Casey Marlow Looks"), true,
                    false, false, GroupConvertToResourceName(AuroraGroupPresets.SergeRamelli), ""));
            _data.Add(new GroupPreset((int)AuroraGroupPresets.RandyVanDuinen, GetGroupDisplayName("Morgan Ellis Looks"), true,
                false, false, GroupConvertToResourceName(AuroraGroupPresets.RandyVanDuinen), ""));

            // Fixed ids are given in the order 1, 3, 2, 4, and the names pass through
            // GetGroupDisplayName, so these groups are stored under their translated text.
            _fixedData.Add(new GroupPreset(1, GetGroupDisplayName(_groupNameAll), true, false, false, "all", ""));
            _fixedData.Add(new GroupPreset(3, GetGroupDisplayName(_groupNameFavorite), true, false, false, "favorite", ""));
            _fixedData.Add(new GroupPreset(2, GetGroupDisplayName(_groupNameUser), true, false, false, "user", ""));
            _fixedData.Add(new GroupPreset(4, GetGroupDisplayName(_groupNameMore), true, false, false, "more_looks", ""));
        }

        private void Add(GroupPreset group)
        {
            _data.Add(group);
        }

        public GroupPreset GetGroup(string groupName)
        {
            // The comparison is exact and case-sensitive, so a fixed group is found only by its
            // translated name. The editable list is searched first, and null comes back when
            // neither list matches.
            return _data.FirstOrDefault(x => x.Name == groupName) ?? _fixedData.FirstOrDefault(x => x.Name == groupName);
        }

        public string GetGroupDisplayName(string name)
        {
            // Any other name is returned unchanged, so built-in group names are never translated.
            if (name == _groupNameAll || name == _groupNameFavorite || name == _groupNameUser || name == _groupNameMore)
                return name.Translate();
            else
                return name;
        }


        public int Add(string groupName, bool isStandartPreset, bool isHidden, bool isCanDelete, string pathToImage,
            string pathToPresetsGroup = "")
        {
            // The new id is one above the highest id in the editable list, and fixed ids are not
            // considered; if the highest is 7, the new group gets 8. The constructor always fills
            // the list, so Max has input.
            var id = _data.Max(x => x.Id) + 1;

            var existsItem = _data.FirstOrDefault(x => x.Name == groupName);
            // A duplicate name returns -1 and adds nothing; only names in the editable list are
            // checked.
            if (existsItem != null)
            {
                return -1;
            }

            _data.Add(new GroupPreset(id, groupName, isStandartPreset, isHidden, isCanDelete, pathToImage, pathToPresetsGroup));

            return id;
        }

        public void Remove(GroupPreset group)
        {
            // Single throws unless exactly one editable entry has this id, so a fixed group cannot
            // be removed this way.
            var temp = _data.Single(item => item.Id == group.Id);
            _data.Remove(temp);
        }

        public string ToString(int value)
        {
            // There is no fallback here: the id must resolve through GetGroupPreset.
            return GetGroupPreset(value).Name;
        }

        public GroupPreset GetGroupPreset(int value)
        {
            // If an id occurs in both lists, the editable entry wins.
            return _data.FirstOrDefault(x => x.Id == value) ?? _fixedData.FirstOrDefault(x => x.Id == value);
        }

        public IEnumerable<GroupPreset> GetAllGroupPresets()
        {
            // A new list is returned, so callers cannot change the stored lists; editable groups
            // come first, fixed groups last.
            var temp = new List<GroupPreset>(_data);
            temp.AddRange(_fixedData);
            return temp;
        }

        public Dictionary<int, string> GetMainDirectoryNames()
        {
            Dictionary<int, string> result = new Dictionary<int, string>();

            // There is one entry per enum value, including the permission-gated groups, keyed by
            // its numeric value.
            foreach (var item in System.Enum.GetValues(typeof(AuroraGroupPresets)))
            {
                result.Add((int)item, GroupConvertToFolderName((int)item));
            }

            return result;
        }

        private static string GroupConvertToFolderName(int group)
        {
            switch ((AuroraGroupPresets)group)
            {
                case AuroraGroupPresets.Architecture:
                    return "Architecture 2019";
                case AuroraGroupPresets.Artistic:
                    return "Artistic";
                case AuroraGroupPresets.Dramatic:
                    return "Dramatic 2019";
                case AuroraGroupPresets.Essentials:
                    return "Essentials";
                case AuroraGroupPresets.Landscape:
                    return "Landscape 2019";
                case AuroraGroupPresets.SergeRamelli:
                    return "Casey Marlow Looks";
                case AuroraGroupPresets.TreyRatcliff:
                    return "Jordan Blake 2019 Vol 1 Looks";
                case AuroraGroupPresets.RandyVanDuinen:
                    return "ME_Architecture";
            }

            // Values with no case map to an empty folder name.
            return "";
        }
        private static string GroupConvertToResourceName(AuroraGroupPresets group)
        {
            switch (group)
            {
                case AuroraGroupPresets.Architecture:
                    return "aurora_architecture_2019";
                case AuroraGroupPresets.Artistic:
                    return "aurora_artistic";
                case AuroraGroupPresets.Dramatic:
                    return "aurora_dramatic_2019";
                case AuroraGroupPresets.Essentials:
                    return "aurora_essentials";
                case AuroraGroupPresets.Landscape:
                    return "aurora_landscape";
                case AuroraGroupPresets.SergeRamelli:
                    return "aurora_casey";
                case AuroraGroupPresets.TreyRatcliff:
                    return "aurora_jordan";
                case AuroraGroupPresets.RandyVanDuinen:
                    return "aurora_morgan";
            }

            // Values with no case fall back to the resource name "icon".
            return "icon";
        }
    }
}
