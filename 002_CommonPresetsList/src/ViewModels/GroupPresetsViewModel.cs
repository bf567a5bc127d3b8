/*
 * Holds the list of preset groups and the current selection, and tells listeners when the shown
 * group changes. Groups are rebuilt from GroupPreset data in SetGroupsPreset, which keeps the
 * selected id if it still exists; user groups get their delete callback wired to the public
 * DeleteGroup action. Selection can come from the UI command, from the mediator's SelectGroup
 * action, or from a preset being added to the model. A change is reported through
 * SelectedGroupChanged, except for the "More" entry, which opens a web page and falls back to the
 * last reported group.
 */
#region using

using System;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Common.PresetsList.Models.Interfaces;
using Prism.Commands;

#endregion


namespace Common.PresetsList.ViewModels
{
    public class GroupPresetsViewModel : ObservableItem
    {
        #region Fields

        private ObservableCollection<GroupItemViewModel> _groups;
        /// <summary>
        /// The last group reported through SelectedGroupChanged or set by SetGroupsPreset; used to
        /// return from the "More" entry.
        /// </summary>
        private GroupItemViewModel _previousSelected;
        private GroupItemViewModel _selectedGroup;

        public Action<int> SelectedGroupChanged;
        public Action<GroupPreset> DeleteGroup;

        private bool _isShowPopup = false;

        #endregion


        #region Properties

        public ObservableCollection<GroupItemViewModel> Groups
        {
            get
            {
                return _groups;
            }
            set
            {
                if (_groups != value)
                {
					var temp = value;
                    // Only user groups can be deleted, so only they get the callback; standard
                    // groups keep a null DeleteGroup.
                    temp.Where(group => group.IsUsersPreset)
                        .ToList()
                        .ForEach(group => group.DeleteGroup = DeletePresetsGroup);
                    _groups = temp;
                    RaisePropertyChanged("Groups");
                }
            }
        }

        private void DeletePresetsGroup(GroupPreset group)
        {
            DeleteGroup?.Invoke(group);
        }

        #endregion
        public GroupItemViewModel SelectedGroup
        {
            get
            {
                return _selectedGroup;
            }
            set
            {
                if (_selectedGroup != value)
                {
                    _selectedGroup = value;
                    RaisePropertyChanged("SelectedGroup");
                }
            }
        }

        public bool IsShowPopup
        {
            get
            {
                return _isShowPopup;
            }
            set
            {
                if (_isShowPopup != value)
                {
                    _isShowPopup = value;
                    RaisePropertyChanged("IsShowPopup");
                }
            }
        }

        private DelegateCommand _groupChangeCommand;

        public DelegateCommand GroupChangeCommand
        {
            get
            {
                return _groupChangeCommand ?? (_groupChangeCommand =
                           new DelegateCommand(GroupChangeCommandExecute));
            }
        }

        #region Constructors

        public GroupPresetsViewModel(IPresetsListModel model)
        {
            model.PresetAdded += OnPresetAdded;
			Groups = new ObservableCollection<GroupItemViewModel>();
            SetGroupsPreset(model.GetGroups());
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PresetsCommands.
                SelectGroup.ActionExecute = SelectGroupByLoupedeck;
        }

        private void OnPresetAdded()
        {
            // On every added preset the user group is selected and reported; if it is not in the
            // list the selection becomes null and only a warning is logged.
            if (SelectGroupInUi((int)GroupPresets.User))
            {
                RaiseSelectedGroupChanged(SelectedGroup.IdGroup);
            }
            else
            {
                Log.Warning("User preset group does not exist in application UI");
            }
        }

		#endregion


		#region Methods

		private void SelectGroupByLoupedeck(int loupedeckParameter)
		{
			// Two parameter values map to fixed groups by id; any other value is taken as a
			// zero-based position in Groups, and out-of-range positions are ignored. These paths
			// only change SelectedGroup and do not raise SelectedGroupChanged.
			switch (loupedeckParameter)
			{
				case (int)LoupedeckParameter.WildAurora:
					SelectGroup(GroupPresets.WildAurora);
					break;
				case (int)LoupedeckParameter.Favorites:
					SelectGroup(GroupPresets.User);
					break;
				default:
					SelectGroupByIndex(loupedeckParameter);
					break;
			}
		}

		private void SelectGroupByIndex(int index)
		{
			if (!Enumerable.Range(0, this._groups.Count).Contains(index))
			{
				return;
			}
			var group = this._groups[index];
			SelectGroupInUi(group.IdGroup);
		}

		private void SelectGroup(GroupPresets group)
		{
			var requestedGroup = this._groups.FirstOrDefault(item => item.IdGroup == (int)group);
			if (requestedGroup != null)
			{
				this.SelectGroupInUi(requestedGroup.IdGroup);
			}
		}

		public bool SelectGroupInUi(int idGroup)
		{
			// Sets SelectedGroup to null when no group has this id, clearing the selection.
			SelectedGroup = Groups.FirstOrDefault(i => i.IdGroup == idGroup);
			return SelectedGroup != null;
		}

		private void GroupChangeCommandExecute()
		{
			IsShowPopup = false;
			if (this.SelectedGroup != null)
			{
				this.RaiseSelectedGroupChanged(SelectedGroup.IdGroup);
			}

		}

		private void RaiseSelectedGroupChanged(int idGroup)
		{
			// Example: with group 3 last reported, choosing "More" opens the page, reselects group
			// 3 and runs GroupChangeCommandExecute again, which reports 3 through the else branch.
			if (idGroup == (int)GroupPresets.More)
			{
				this.MoreGroupCommand();
				if (this._previousSelected != null)
				{
					this.SelectGroupInUi(this._previousSelected.IdGroup);

					// Runs the change again with the restored group, so listeners see the previous
					// group. With no previous group the selection stays on the "get more" entry
					// and nothing is run again.
					this.GroupChangeCommandExecute();
				}
			}
			else
			{
				SelectedGroupChanged?.Invoke(idGroup);
				this._previousSelected = this.SelectedGroup;
			}
		}

		private void MoreGroupCommand()
		{
			IsShowPopup = false;
			UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlGetMorePresets());
		}

		public void SetGroupsPreset(System.Collections.Generic.IEnumerable<GroupPreset> groups)
		{
			// The selection is remembered by id because the view models are recreated below; if
			// that id is gone the selection becomes null, and on first load the Favorite group is
			// chosen.
			int? selectedGroupId = SelectedGroup?.IdGroup;
			var viewGroups = groups.Select(item => new GroupItemViewModel(item)).ToList();
			this.Groups = new ObservableCollection<GroupItemViewModel>(viewGroups);

			if (selectedGroupId.HasValue)
			{
				SelectGroupInUi(selectedGroupId.Value);
			}
			else
			{
				SelectGroupInUi((int)GroupPresets.Favorite);
			}

			this._previousSelected = this.SelectedGroup;
		}
		#endregion
	}
}
