/*
 * Fills the flex variant's group lists. _data holds seven content groups, each with a resource
 * name from GroupConvertToResourceName, and _fixedData holds the built-in groups: All, Favorite,
 * User when permitted, and More. Each group id is the enum value cast to int, and display names go
 * through GetGroupDisplayName.
 */
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using System.Collections.Generic;

namespace Common.Core.Storages
{
    public class SydalinFlexGroupPresetNamesCollection : SydalinGroupPresetNamesCollection
    {
        /// <summary>
        /// InitData runs after the base constructor finishes and assigns new lists to _data and
        /// _fixedData, so these lists are what the instance ends up with.
        /// </summary>
        public SydalinFlexGroupPresetNamesCollection() : base()
        {
            InitData();
        }

        protected override void InitData()
        {
            _data = new List<GroupPreset>();

            _data.Add(new GroupPreset((int)SydalinGroupPresets.Professional, GetGroupDisplayName("Professional"), true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Professional), ""));
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Portrait, GetGroupDisplayName("Portrait"), true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Portrait), ""));
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Landscape, GetGroupDisplayName("Landscape"), true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Landscape), ""));
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Creative, GetGroupDisplayName("Creative"), true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Creative), ""));
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Aerial, GetGroupDisplayName("Aerial"), true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Aerial), ""));
            _data.Add(new GroupPreset((int)SydalinGroupPresets.BWFilmEmulation,  GetGroupDisplayName("B&W Film Emulation"), true, false, false, GroupConvertToResourceName(SydalinGroupPresets.BWFilmEmulation), ""));
            _data.Add(new GroupPreset((int)SydalinGroupPresets.Analog, GetGroupDisplayName("Analog"), true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Analog), ""));
            // The fixed groups use literal resource names instead of the switch below.
            _fixedData = new List<GroupPreset>();
            _fixedData.Add(new GroupPreset((int)SydalinGroupPresets.All, GetGroupDisplayName(_groupNameAll), true, false, false, "all", ""));
            _fixedData.Add(new GroupPreset((int)SydalinGroupPresets.Favorite, GetGroupDisplayName(_groupNameFavorite), true, false, false, "favorite", ""));
            // The permission is checked only when the lists are built; a later change in
            // permission does not add or remove the User group from an existing instance.
            if (Infrastructure.Logics.ApplicationHelper.Instance.IsEnabled(PermissionEnum.UserPresets))
            {
                _fixedData.Add(new GroupPreset((int)SydalinGroupPresets.User, GetGroupDisplayName(_groupNameUser), true, false, false, "user", ""));
            }
            _fixedData.Add(new GroupPreset((int)SydalinGroupPresets.More, GetGroupDisplayName(_groupNameMore), true, false, false, "more_sydalin_looks", ""));
        }

        /// <summary>
        /// Maps content groups to resource names, which do not always follow the enum names; for
        /// example, Landscape maps to "sydalin_outdoor". Any group without a case, including the
        /// fixed ones, gets "icon".
        /// </summary>
        protected override string GroupConvertToResourceName(SydalinGroupPresets group)
        {
            switch (group)
            {
                case SydalinGroupPresets.Professional:
                    return "professional";
                case SydalinGroupPresets.Portrait:
                    return "sydalin_portrait";
                case SydalinGroupPresets.Landscape:
                    return "sydalin_outdoor";
                case SydalinGroupPresets.Creative:
                    return "creative";
                case SydalinGroupPresets.Aerial:
                    return "aerial";
                case SydalinGroupPresets.BWFilmEmulation:
                    return "BWFilmEmulation";
                case SydalinGroupPresets.Analog:
                    return "analog";

                default:
                    return "icon";
            }
        }
    }
}
