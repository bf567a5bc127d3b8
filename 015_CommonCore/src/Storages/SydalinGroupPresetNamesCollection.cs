/*
 * Holds the preset groups shown for Sydalin looks in two lists: an editable list of content groups
 * and a separate list of fixed groups. The fixed groups are all, favorite, an optional user group
 * and a get-more entry. The constructor fills both lists through the virtual InitData, whose
 * contents depend on the IsSydalin and IsExpress flags and on the user-presets permission. Lookups
 * by name or id search the content list first and then the fixed list, while Add and Remove change
 * only the content list. Group ids are tied to SydalinGroupPresets values, which map to folder
 * names and resource names.
 */
#region [Usings]

using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;

#endregion

namespace Common.Core.Storages
{
	/// <summary>
	/// A collection of groups defining presets.
	/// </summary>
	public class SydalinGroupPresetNamesCollection : IGroupPresetNamesCollection
	{
		#region [Fields]

		/// <summary>
		/// _data holds the content groups that Add and Remove change; _fixedData holds the entries
		/// with ids 1 to 4, which neither method touches.
		/// </summary>
		protected List<GroupPreset> _data;

		protected List<GroupPreset> _fixedData;

		protected string _groupNameAll => "All Sydalin Looks";

		protected string _groupNameFavorite => "Favorite";

		protected string _groupNameUser => "User Sydalin Looks";

		protected string _groupNameMore => "Get More Sydalin Looks...";

		#endregion

		#region [Constructors]

		/// <summary>
		/// InitData is virtual and runs from this constructor, so an override in a derived class
		/// runs before that class's own constructor body has set its fields.
		/// </summary>
		public SydalinGroupPresetNamesCollection()
		{
			InitData();
		}

		#endregion

		#region [Methods]

		protected virtual void InitData()
		{
			_data = new List<GroupPreset>();

			// The ids match the SydalinGroupPresets values used by GetMainDirectoryNames and the
			// converters, so a group with a changed id no longer gets its folder name.
			_data.Add(new GroupPreset(5, GetGroupDisplayName("Essentials"), true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Essentials), ""));
			_data.Add(new GroupPreset(9, GetGroupDisplayName("Street"), true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Street), ""));
			_data.Add(new GroupPreset(7, GetGroupDisplayName("Landscape"), true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Landscape), ""));
			_data.Add(new GroupPreset(8, GetGroupDisplayName("Portrait"), true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Portrait), ""));
			// This group is labelled Lifestyle but takes the Travel resource name;
			// GroupConvertToFolderName also maps Travel to "Lifestyle".
			_data.Add(new GroupPreset(10, GetGroupDisplayName("Lifestyle"), true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Travel), ""));
			_data.Add(new GroupPreset(6, GetGroupDisplayName("Dramatic"), true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Dramatic), ""));
			_data.Add(new GroupPreset(11, GetGroupDisplayName("Aerial"), true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Aerial), ""));

			if (ApplicationHelper.Instance.IsSydalin && ApplicationHelper.Instance.IsExpress)
			{
				// These names skip GetGroupDisplayName, which would return them unchanged anyway,
				// since it translates only the four fixed-group names.
				_data.Add(new GroupPreset(14, "Analog Style", true, false, false, GroupConvertToResourceName(SydalinGroupPresets.AnalogStyle), ""));
				_data.Add(new GroupPreset(15, "Lifestyle", true, false, false, GroupConvertToResourceName(SydalinGroupPresets.Lifestyle), ""));
				_data.Add(new GroupPreset(12, "Accent – AI", true, false, false, GroupConvertToResourceName(SydalinGroupPresets.AccentAI), ""));
				_data.Add(new GroupPreset(16, "B&W Basic", true, false, false, GroupConvertToResourceName(SydalinGroupPresets.BWBasic), ""));
			}

			_fixedData = new List<GroupPreset>();
			// Fixed groups store their translated display name, so GetGroup must be given that
			// translated text to find them; a plain tag stands where content groups have a
			// resource name.
			_fixedData.Add(new GroupPreset(1, GetGroupDisplayName(_groupNameAll), true, false, false, "all", ""));
			_fixedData.Add(new GroupPreset(3, GetGroupDisplayName(_groupNameFavorite), true, false, false, "favorite", ""));

			if (ApplicationHelper.Instance.IsEnabled(Infrastructure.Enums.PermissionEnum.UserPresets))
			{
				_fixedData.Add(new GroupPreset(2, GetGroupDisplayName(_groupNameUser), true, false, false, "user", ""));
			}

			_fixedData.Add(new GroupPreset(4, GetGroupDisplayName(_groupNameMore), true, false, false, "more_sydalin_looks", ""));
		}

		private void Add(GroupPreset group)
		{
			_data.Add(group);
		}

		/// <summary>
		/// Content groups take precedence when a name appears in both lists; null comes back when
		/// neither list has it.
		/// </summary>
		public GroupPreset GetGroup(string groupName)
		{
			return _data.FirstOrDefault(x => x.Name == groupName) ?? _fixedData.FirstOrDefault(x => x.Name == groupName);
		}

		public string GetGroupDisplayName(string name)
		{
			// Only the four fixed-group names are translated; any other name, null included, comes
			// back as given.
			if (name == _groupNameAll || name == _groupNameFavorite || name == _groupNameUser || name == _groupNameMore)
			{
				return name.Translate();
			}

			return name;
		}

		public int Add(string groupName, bool isStandartPreset, bool isHidden, bool isCanDelete, string pathToImage, string pathToPresetsGroup = "")
		{
			// The new id is one more than the largest content-group id; with only the seven base
			// groups (highest id 11) it is 12. Fixed-group ids are not considered, and Max throws
			// if the content list is empty. A name already in the content list returns -1 and adds
			// nothing.
			var currentMaxId = _data.Max(x => x.Id) + 1;

			if (_data.FirstOrDefault(x => x.Name == groupName) != null)
			{
				return -1;
			}

			_data.Add(new GroupPreset(currentMaxId, groupName, isStandartPreset, isHidden, isCanDelete, pathToImage, pathToPresetsGroup));

			return currentMaxId;
		}

		public void Remove(GroupPreset group)
		{
			// Single throws when no content group has the id, so removing a fixed group or one
			// already removed fails; the match is by id, not by reference.
			var itemForRemove = _data.Single(item => item.Id == group.Id);

			_data.Remove(itemForRemove);
		}

		public string ToString(int value)
		{
			// An id found in neither list makes GetGroupPreset return null, so reading Name
			// throws.
			return GetGroupPreset(value).Name;
		}

		public GroupPreset GetGroupPreset(int value)
		{
			return _data.FirstOrDefault(x => x.Id == value) ?? _fixedData.FirstOrDefault(x => x.Id == value);
		}

		public IEnumerable<GroupPreset> GetAllGroupPresets()
		{
			// The caller gets a new list, content groups first and then fixed groups; changing it
			// leaves the collection as it was.
			var result = new List<GroupPreset>(_data);

			result.AddRange(_fixedData);

			return result;
		}

		public Dictionary<int, string> GetMainDirectoryNames()
		{
			var result = new Dictionary<int, string>();

			// An enum value gets an entry only if a content group has that value as its id, so
			// groups added with ids outside the enum are left out.
			foreach (SydalinGroupPresets group in System.Enum.GetValues(typeof(SydalinGroupPresets)))
			{
				if (_data.FirstOrDefault(x => x.Id == (int)group) != null)
				{
					result.Add((int)group, GroupConvertToFolderName((int)group));
				}
			}

			return result;
		}

		protected string GroupConvertToFolderName(int group)
		{
			// Travel and Lifestyle both map to the folder "Lifestyle"; unlisted values give an
			// empty string.
			switch ((SydalinGroupPresets)group)
			{
				case SydalinGroupPresets.Essentials:
					return "Essentials";

				case SydalinGroupPresets.Dramatic:
					return "Dramatic";

				case SydalinGroupPresets.Landscape:
					return "Landscape";

				case SydalinGroupPresets.Portrait:
					return "Portrait";

				case SydalinGroupPresets.Street:
					return "Street";

				case SydalinGroupPresets.Travel:
					return "Lifestyle";

				case SydalinGroupPresets.Aerial:
					return "Aerial";

				case SydalinGroupPresets.AnalogStyle:
					return "Analog Style";

				case SydalinGroupPresets.AccentAI:
					return "Accent – AI";

				case SydalinGroupPresets.Lifestyle:
					return "Lifestyle";

				case SydalinGroupPresets.Corporate:
					return "Corporate";

				case SydalinGroupPresets.BWBasic:
					return "B&W Basic";

				case SydalinGroupPresets.Professional:
					return "Professional";

				case SydalinGroupPresets.Creative:
					return "Creative";

				case SydalinGroupPresets.BWFilmEmulation:
					return "B&W Film Emulation";

				case SydalinGroupPresets.Analog:
					return "Analog";

				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Unlisted groups fall back to "icon". The method is virtual, so a derived collection can
		/// supply other names, and it is already in effect during construction because InitData
		/// calls it.
		/// </summary>
		protected virtual string GroupConvertToResourceName(SydalinGroupPresets group)
		{
			switch (group)
			{
				case SydalinGroupPresets.Essentials:
					return "sydalin_basic";

				case SydalinGroupPresets.Dramatic:
					return "sydalin_dramatic";

				case SydalinGroupPresets.Landscape:
					return "sydalin_outdoor";

				case SydalinGroupPresets.Portrait:
					return "sydalin_portrait";

				case SydalinGroupPresets.Street:
					return "sydalin_street";

				case SydalinGroupPresets.Travel:
					return "sydalin_travel";

				case SydalinGroupPresets.Aerial:
					return "aerial_inspired_by_dji";

				case SydalinGroupPresets.AnalogStyle:
					return "analog_style";

				case SydalinGroupPresets.Corporate:
					return "corporate";

				case SydalinGroupPresets.AccentAI:
					return "accent_ai";

				case SydalinGroupPresets.Lifestyle:
					return "the_life_style";

				case SydalinGroupPresets.BWBasic:
					return "bwbasic";

				default:
					return "icon";
			}
		}

		#endregion
	}
}
