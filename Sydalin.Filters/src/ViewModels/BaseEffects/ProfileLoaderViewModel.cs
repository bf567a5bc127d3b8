/*
 * Drop-down of camera profiles for a raw image. Reinit builds the menu from the program's default
 * profile, the camera's standard profiles and recently used ones, then a separator and a load
 * entry. Choosing an entry stores its display name as the effect's info and its path as the value.
 * UpdateTitle then shows the current profile's name and checks the matching entry.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Core.Storages;
using Common.Files.Helpers;
using Common.Infrastructure.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels.MenuItems;
using Common.MVVM.DataModels.Abstract;
using Prism.Commands;
using Sydalin.Filters.Models.Effects;

namespace Sydalin.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// The camera profile (DCP file) of a raw image: the program's default, the profiles made for
    /// the camera, the ones used lately, and loading another file.
    /// </summary>
    public class ProfileLoaderViewModel : DropDownButtonViewModel
    {
        private const string ProfileFilesFilter = "DCP |*.dcp";

        private readonly OptionalDataModel<string> _model;
        private DelegateCommand<ICommonMenuItem> _selectProfileCommand;
        private DelegateCommand<ICommonMenuItem> _loadProfileCommand;
        private string _cameraName;
        private string _cameraModel;

        public ProfileLoaderViewModel(OptionalDataModel<string> model, string cameraName, string cameraModel)
        {
            _model = model;
            _model.ValueChanged += UpdateTitle;
            Reinit(cameraName, cameraModel);
        }

        public DelegateCommand<ICommonMenuItem> SelectProfileCommand =>
            _selectProfileCommand ?? (_selectProfileCommand = new DelegateCommand<ICommonMenuItem>(SelectProfile));

        public DelegateCommand<ICommonMenuItem> LoadProfileCommand =>
            _loadProfileCommand ?? (_loadProfileCommand = new DelegateCommand<ICommonMenuItem>(LoadProfile));

        /// <summary>
        /// Another raw image (perhaps of another camera) is shown: its profiles are listed.
        /// </summary>
        public void Reinit(string cameraName, string cameraModel)
        {
            // Set first, because GetProfileName, used below for every entry and for the title,
            // names profiles by these fields.
            _cameraName = cameraName;
            _cameraModel = cameraModel;

            var paths = new List<string> { DcpFilesCollection.SydalinDefaultProfilePath }
                .Concat(DcpFilesCollection.GetStandardProfiles(cameraName, cameraModel))
                .Concat(DcpFilesCollection.GetRecentProfiles())
                .Distinct();
            // SelectProfile and UpdateTitle treat each entry's ItemData as its profile path.
            var items = paths.Select(path => (ICommonMenuItem)new MenuSelectableItem(path, GetProfileName(path), SelectProfileCommand)).ToList();
            items.Add(new MenuSeparator());
            items.Add(new MenuSelectableItem("Load Profile...".Translate(), LoadProfileCommand));
            // A new collection replaces the old one, so the UpdateTitle call just after sets the
            // check marks again.
            MenuItems = new ObservableCollection<ICommonMenuItem>(items);
            UpdateTitle();
        }

        private void SelectProfile(ICommonMenuItem item)
        {
            SetProfile((string)item.ItemData);
        }

        private void LoadProfile(ICommonMenuItem item)
        {
            using (var dialog = FileDialogHelper.CreateLoadDialog(ProfileFilesFilter))
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                // The path AddUserProfile returns becomes the value. Reinit then rebuilds the
                // menu, reading the lists again, and the check marks follow the new value.
                SetProfile(DcpFilesCollection.AddUserProfile(dialog.FileName));
                Reinit(_cameraName, _cameraModel);
            }
        }

        private void SetProfile(string path)
        {
            _model.SetOptionalDataInfo(GetProfileName(path));
            // A null path is stored as an empty string.
            _model.UpdateValue(path ?? string.Empty);
        }

        private void UpdateTitle()
        {
            // An unset value counts as empty. An entry whose ItemData isn't a string compares as
            // null and stays unchecked.
            var path = _model.Value ?? string.Empty;
            Title = GetProfileName(path);
            if (MenuItems != null)
            {
                foreach (var item in MenuItems)
                {
                    item.IsChecked = (item.ItemData as string) == path;
                }
            }
        }

        private string GetProfileName(string path)
        {
            return DcpFilesCollection.GetProfileName(path, _cameraName, _cameraModel);
        }
    }
}
