/*
 * Backs the onboarding page where the user picks photo folders and a catalog location. The folder
 * list starts with the Pictures folder, folder dialogs add or change entries, and each action is
 * reported as an analytics event through the callback. Moving forward from this page with a
 * non-empty list hands a copy of the list to LoadFolders.
 */
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Views;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Sydalin.DAM.Onboarding.Models;
using Prism.Commands;
using System;
using System.Windows.Input;
using System.Linq;
using System.Collections.Generic;
using Common.Localizer.Helpers;
using Common.Infrastructure.Logics.Special;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingImagesViewModel : OnboardingBaseViewModel
    {
        #region Properties

        ObservableCollection<ImageFolderModel> _foldersList;
        public ObservableCollection<ImageFolderModel> FoldersList
        {
            get { return _foldersList; }
            set
            {
                _foldersList = value;
                RaisePropertyChanged(nameof(FoldersList));
            }
        }

        /// <summary>
        /// Created on first use and kept, so the catalog dialog reopens with its previous
        /// selection.
        /// </summary>
        private FolderBrowserDialog _folderBrowserDialog;
        private string _lastFolder;
        private ICommand _addFolder;
        /// <summary>
        /// Built on first read; AddFolderCanExecute always returns true, so the command is always
        /// enabled.
        /// </summary>
        public ICommand AddFolder => _addFolder ?? (_addFolder = new DelegateCommand(AddFolderExecute, AddFolderCanExecute));

        public ICommand _chooseCatalog;
        public ICommand ChooseCatalog => _chooseCatalog ?? (_chooseCatalog = new DelegateCommand(ShowChooseCatalogDialog));

        public string Header
           => TranslatorExtension.Translate("Tell Sydalin where your photos are");

        public string Text
            => TranslatorExtension.Translate("Just let Sydalin know where you keep your photos. Identify this location and Sydalin will automatically scan it for images and create a beautiful gallery.");

        #endregion

        public OnboardingImagesViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) : base(itemsCallBack, itemIndex)
        {
            // The list is built before the view so it exists when the view binds to FoldersList.
            InitFoldersList();
            _itemView = new OnboardingImagesView();
            _itemView.DataContext = this;
        }

        bool AddFolderCanExecute()
        {
            return true;
        }

        void AddFolderExecute()
        {
            var targetFolder = new FolderBrowserDialog()
            {
                SelectedPath = _lastFolder,
                ShowNewFolderButton = false
            };

            if (targetFolder.ShowDialog() == DialogResult.OK)
            {
                // Only an OK result adds a folder; the list is not checked for the same path, so
                // picking one folder twice gives two entries.
                FoldersList.Add(CreateFolderModel(targetFolder.SelectedPath));
                _itemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingAddFolder);
            }
        }

        ImageFolderModel CreateFolderModel(string path, bool modifiable = false)
        {
            _lastFolder = path;
            ImageFolderModel model = new ImageFolderModel(modifiable);
            // The name is the text after the last backslash: C:\Photos\Trips gives Trips; with no
            // backslash LastIndexOf returns -1, so the whole path is used.
            model.FolderName = _lastFolder.Substring(_lastFolder.LastIndexOf("\\") + 1);
            model.FolderPath = _lastFolder;
            // These handlers let the model's delete and modify actions call back into this view
            // model.
            model.OnDelete += OnFolderDelete;
            model.OnModify += OnFolderModify;
            return model;
        }

        private void InitFoldersList()
        {
           
            _foldersList = new ObservableCollection<ImageFolderModel>();
            // The seed folder is passed modifiable true, unlike user-added ones, and it also sets
            // _lastFolder so the first add dialog starts in Pictures.
            _foldersList.Add(CreateFolderModel(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), true));
        }

        void OnFolderDelete(ImageFolderModel folderModel)
        {
            if (folderModel != null)
            {
                FoldersList.Remove(folderModel);
            }
        }

        void ShowChooseCatalogDialog()
        {
            _folderBrowserDialog = _folderBrowserDialog ?? new FolderBrowserDialog();
            var dialogResult = _folderBrowserDialog.ShowDialog();
            
            if (dialogResult == DialogResult.OK)
            {
                // The catalog path goes to the callback only on OK; a cancelled dialog changes
                // nothing.
                _itemsCallBack.SetNewCatalogPath(_folderBrowserDialog.SelectedPath);
                _itemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingChangeCatalog);
            }
        }

        void OnFolderModify(ImageFolderModel folderModel)
        {
            if (folderModel != null)
            {
                var targetFolder = new FolderBrowserDialog()
                {
                    SelectedPath = folderModel.FolderPath,
                    ShowNewFolderButton = false
                };

                if (targetFolder.ShowDialog() == DialogResult.OK)
                {
                    _lastFolder = targetFolder.SelectedPath;
                    // The existing model is updated in place, so its event handlers and its
                    // position in the list stay as they were.
                    folderModel.FolderName = _lastFolder.Substring(_lastFolder.LastIndexOf("\\") + 1);
                    folderModel.FolderPath = _lastFolder;
                    _itemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingModify);
                }
            }
        }

        public override void NavigateFrom(int nextItemIndex)
        {
            // Folders load only when moving forward: with this page at index 2, going to 3 loads
            // them, while going back to 1 does not.
            if (FoldersList.Any() && nextItemIndex > _itemIndex)
            {
                List<ImageFolderModel> folders = FoldersList.ToList<ImageFolderModel>();
                _itemsCallBack.LoadFolders(folders);
            }
        }
    }
}
