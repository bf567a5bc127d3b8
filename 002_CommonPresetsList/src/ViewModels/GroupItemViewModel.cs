/*
 * Wraps one GroupPreset for display in the group list: the constructor copies its id and name,
 * marks it as a user group when it is not a standard preset, and loads its picture once. Deleting
 * asks the user with a yes/no message box and, on Yes, passes the wrapped GroupPreset to the
 * DeleteGroup callback, which the owner must assign; without it the confirmation does nothing.
 */
#region using

using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;

#endregion


namespace Common.PresetsList.ViewModels
{
    public class GroupItemViewModel : ObservableItem
    {
        #region Fields

        private readonly GroupPreset _currentGroup;

        #endregion


        #region Properties

        public int IdGroup { get; private set; }

        public string GroupName { get; private set; }

        public BitmapSource Picture { get; private set; }

        public bool IsUsersPreset { get; private set; }

        public Action<GroupPreset> DeleteGroup { get; set; }


        private DelegateCommand _deleteGroupCommand { get;  set; }
        public DelegateCommand DeleteGroupCommand
        {
            get
            {
                if (_deleteGroupCommand == null)
                {
                    _deleteGroupCommand = new DelegateCommand(DeleteGroupCommandExecute);
                }

                return _deleteGroupCommand;
            }

        }

        #endregion


        #region Methods

        private void DeleteGroupCommandExecute()
        {
            var groupNameMessage = string.Format(TranslatorExtension.Translate("Are you sure you want to remove '{0}'?"), GroupName);
            // The translated warning goes in the message body and the "remove" question in the
            // caption; which text is used follows the IsAurora flag.
            if (MessageBox.Show(Infrastructure.Logics.ApplicationHelper.Instance.IsAurora ?
                    TranslatorExtension.Translate("The collection and all of the Aurora HDR Looks will be removed.\nYou can always add these Aurora HDR Looks again.") :
                    TranslatorExtension.Translate("The collection and all of the Sydalin Looks will be removed.\nYou can always add these Sydalin Looks again."),
                    groupNameMessage,
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                DeleteGroup?.Invoke(_currentGroup);
            }
        }

        #endregion


        #region Constructors

        public GroupItemViewModel(GroupPreset group)
        {
            _currentGroup = group;

            IdGroup = group.Id;
            GroupName = group.Name;
            IsUsersPreset = !group.IsStandartPreset;

            Picture = GetResource(group);
        }

        private BitmapSource GetResource(GroupPreset group)
        {
            if (group.IsStandartPreset)
            {
                return new BitmapImage(new Uri(@"pack://application:,,,/Common.PresetsList;component/Resources/" + group.PathToImage + "@2x.png"));
            }
            
            var uri = new Uri(group.PathToImage);
            var result = new BitmapImage();
            try
            {
                using (var stream = new FileStream(group.PathToImage, FileMode.Open, FileAccess.Read))
                {
                    result.BeginInit();
                    // OnLoad reads the whole image during EndInit, so the file stream can be
                    // closed right after and the file is not kept locked.
                    result.CacheOption = BitmapCacheOption.OnLoad;
                    result.StreamSource = stream;
                    result.EndInit();
                    stream.Close();
                }
            }
            catch (Exception exc)
            {
                // A missing or unreadable file is only logged; the method then returns null when
                // the file does not exist.
                Log.Warning(exc);
            }
            return !File.Exists(group.PathToImage) ? null : result;
        }
        #endregion
    }
}
