/*
 * Represents one image folder in onboarding as a bindable item whose Modify and Delete commands
 * report back to subscribers. Each command invokes the matching event with the model itself, so a
 * listener can act on that exact folder. The flag fixed at construction decides which action
 * applies: a folder either shows the modify button or can be deleted, never both.
 */
#region Usings



#endregion

using System;
using System.Windows;
using System.Windows.Input;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;

namespace Sydalin.DAM.Onboarding.Models
{
    public class ImageFolderModel : ObservableItem
    {
        #region Fields

        private ICommand _modify;
        private ICommand _delete;
        private readonly bool _isModifyButtonVisible;
        private string _folderName;
        private string _folderPath;

        #endregion
        
        #region Properties

        public bool IsModifyButtonVisible => _isModifyButtonVisible;

        public bool CanDelete => !_isModifyButtonVisible;

        public string FolderName
        {
            get { return _folderName; }
            set
            {
                // Raises a change notification on every set, even when the value is unchanged.
                _folderName = value;
                RaisePropertyChanged(nameof(FolderName));
            }
        }

        public string FolderPath
        {
            get { return _folderPath; }
            set
            {
                _folderPath = value;
                RaisePropertyChanged(nameof(FolderPath));
            }
        }

        #endregion

        #region Event

        #region OnModify

        /// <summary>
        /// Backing delegate for OnModify; the event's add and remove forward here so ModifyExecute
        /// can invoke it directly.
        /// </summary>
        private Action<ImageFolderModel> OnModifyInternal;
        public event Action<ImageFolderModel> OnModify
        {
            add => OnModifyInternal += value;
            remove => OnModifyInternal -= value;
        }

        #endregion

        #region OnDelete

        private Action<ImageFolderModel> OnDeleteInternal;
        public event Action<ImageFolderModel> OnDelete
        {
            add => OnDeleteInternal += value;
            remove => OnDeleteInternal -= value;
        }

        #endregion

        #endregion

        #region Commands

        /// <summary>
        /// Created once on first access, with no can-execute check, so the command is always
        /// enabled.
        /// </summary>
        public ICommand Modify => _modify ?? (_modify = new DelegateCommand(ModifyExecute));

        public ICommand Delete => _delete ?? (_delete = new DelegateCommand(DeleteExecute));

        #endregion

        #region Constructors

        /// <summary>
        /// Default folders hide the modify button and so are deletable.
        /// </summary>
        public ImageFolderModel()
        {
            _isModifyButtonVisible = false;
        }

        public ImageFolderModel(bool modifyButtonVisible)
        {
            _isModifyButtonVisible = modifyButtonVisible;
        }


        #endregion

        private void ModifyExecute()
        {
            // With no subscribers the null-conditional call does nothing.
            OnModifyInternal?.Invoke(this);
        }

        private void DeleteExecute()
        {
            OnDeleteInternal?.Invoke(this);
        }
    }
}
