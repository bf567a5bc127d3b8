/*
 * Builds the toolbar's import drop-down and keeps its enabled state in step with an import model.
 * The constructor creates that model and resolves an analytics helper. Init then takes the command
 * mediator, wraps its open, import and add-folder-by-path commands as DelegateCommands, subscribes
 * to the model's MenuEnabledChanged and builds the menu. When the model reports a change, its flag
 * is copied and each command the menu uses is told to query CanExecute again. Adding a folder runs
 * the mediator's command and then sends an analytics event.
 */
using System;
using System.Collections.ObjectModel;
using Common.Infrastructure;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.MenuItems;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Logics.Special;
using Common.Licensing.Models;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Common.MVVM.DataModels.Abstract;
using Common.Web.Interfaces;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Core.Settings;
using Sydalin4.TopToolBar.Models;
using Prism.Commands;
using Unity.Resolution;
using Unity;

namespace Sydalin4.TopToolBar.ViewModels
{
    public class ImportViewModel : ObservableItem
    {
        #region Constructor

        public ImportViewModel()
        {
            // The model must exist before Init, which subscribes to its MenuEnabledChanged event.
            _importModel = new ImportModel();
            _analyticsHelper = ApplicationEnvironment.IOContainer.Instance.Resolve<IAnalyticsHelper>();
            Init();
        }

        #endregion

        #region Members

        private IDAMCommandMediatorContainer _damMediatorContainer;
        private readonly ImportModel _importModel;
        private readonly IAnalyticsHelper _analyticsHelper;
        /// <summary>
        /// Built once per instance from the user's Pictures folder, for example ...\Pictures\Sample
        /// Images, and used as the fixed argument of AddSampleImagesCommand.
        /// </summary>
        private readonly string _sampleImagesPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Sample Images");
        private bool _isMenuEnabled;
        private ObservableCollection<ICommonMenuItem> _menuItemsCollection;
        /// <summary>
        /// The three menu items are cached, so a rebuilt menu reuses the same objects and their
        /// commands.
        /// </summary>
        private MenuSelectableItem _editSingleImageMenuItem;
        private MenuSelectableItem _addRefFolderMenuItem;
        private MenuSelectableItem _importImagesMenuItem;

        #endregion

        #region Properties

        /// <summary>
        /// PropertyChanged is raised only on a real change, so repeated model notifications with
        /// the same value stay silent.
        /// </summary>
        public bool IsMenuEnabled
        {
            get => _isMenuEnabled;
            set {
                if (_isMenuEnabled != value)
                {
                    _isMenuEnabled = value;
                    RaisePropertyChanged(nameof(IsMenuEnabled));
                }
            }
        }

        public ObservableCollection<ICommonMenuItem> MenuItemsCollection
        {
            get => _menuItemsCollection;
            set
            {
                _menuItemsCollection = value;
                RaisePropertyChanged(nameof(MenuItemsCollection));
            }
        }

        /// <summary>
        /// Created on first read, which happens in InitMenuCollection; unlike the other commands it
        /// runs local code, so the click can also send analytics.
        /// </summary>
        public DelegateCommand AddReferencedFolderCommand => _addReferencedFolderCommand ??
                                                             (_addReferencedFolderCommand = new DelegateCommand(AddReferencedFolderCommandExecute, AddReferencedFolderCommandCanExecute));
        public DelegateCommand OpenImagesCommand { get; private set; }
        public DelegateCommand ImportImagesCommand { get; private set; }
        public DelegateCommand AddSampleImagesCommand { get; private set; }

        #endregion

        #region Init

        private void Init()
        {
            _damMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            // The mediator commands are wrapped once here; their enabled state is refreshed only
            // through OnMenuEnabledChanged.
            OpenImagesCommand = _damMediatorContainer.DamFilesCommands.OpenImages.ToDelegateCommand();
            // A null folder lets the import ask where the images go.
            ImportImagesCommand = _damMediatorContainer.NodeCommands.ImportImages.ToDelegateCommand(null);
            AddSampleImagesCommand = _damMediatorContainer.NodeCommands.AddRefFolderByPath.ToDelegateCommand(_sampleImagesPath);

            // The menu starts enabled until the import model reports otherwise.
            IsMenuEnabled = true;

            _importModel.MenuEnabledChanged += OnMenuEnabledChanged;

            InitMenuCollection(SettingsProvider.DAMSettings.IsFirstLaunch);
        }

        #endregion

        #region Menu

        /// <summary>
        /// Each call replaces MenuItemsCollection, so the view rebinds through PropertyChanged. The
        /// display order is import, add folder, separator, edit single image.
        /// </summary>
        private void InitMenuCollection(bool isOnboarding)
        {
            MenuItemsCollection = new ObservableCollection<ICommonMenuItem>();

            _addRefFolderMenuItem = _addRefFolderMenuItem ?? CreateMenuSelectableItem(TranslatorExtension.Translate("Add Folder with Images..."), "", AddReferencedFolderCommand);
            _editSingleImageMenuItem = _editSingleImageMenuItem ?? CreateMenuSelectableItem(TranslatorExtension.Translate("Edit Single Image..."), "", OpenImagesCommand);
            _importImagesMenuItem = _importImagesMenuItem ?? CreateMenuSelectableItem(TranslatorExtension.Translate("Import Images..."), "", ImportImagesCommand);

            MenuItemsCollection.Add(_importImagesMenuItem);
            MenuItemsCollection.Add(_addRefFolderMenuItem);
            AddSeparator();
            MenuItemsCollection.Add(_editSingleImageMenuItem);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// inputGesture is shown as text beside the item, and every caller here passes an empty
        /// string.
        /// </summary>
        private MenuSelectableItem CreateMenuSelectableItem(string name, string inputGesture, DelegateCommand command)
        {
            var menuSelectableItem = new MenuSelectableItem(TranslatorExtension.Translate(name), command);
            menuSelectableItem.InputGestureText = inputGesture;

            return menuSelectableItem;
        }

        private void AddSeparator()
        {
            MenuItemsCollection.Add(new MenuSeparator("Separator"));
        }

        /// <summary>
        /// Copies the model's flag, then makes each bound command query CanExecute again. Without
        /// these calls the menu items would keep their old enabled state.
        /// </summary>
        private void OnMenuEnabledChanged()
        {
            IsMenuEnabled = _importModel.IsMenuEnabled;
            OpenImagesCommand.RaiseCanExecuteChanged();
            ImportImagesCommand.RaiseCanExecuteChanged();
            AddReferencedFolderCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Commands

        private DelegateCommand _addReferencedFolderCommand;

        private void AddReferencedFolderCommandExecute()
        {
            // Passing null as FolderNodeModel selects the typed Execute overload and gives no
            // target folder.
            var command = _damMediatorContainer.NodeCommands.AddRefFolder;
            command.Execute(null as FolderNodeModel);
            // Sent only after the command has run, together with whether the licence is a trial.
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.ToolbarAddRefFolder, LicenseChecker.Instance.IsTrial);
        }

        private bool AddReferencedFolderCommandCanExecute()
        {
            // The enabled state follows the mediator's AddRefFolder command alone.
            return _damMediatorContainer.NodeCommands.AddRefFolder.CanExecute();
        }

        #endregion
    }
}
