/*
 * Builds the import drop-down menu of the top toolbar. It fetches shared DAM commands from the
 * global mediator container and wraps them as delegate commands. It then lists them as menu items
 * with a separator between groups. The ImportModel reports menu enablement through an event. This
 * class copies that flag into IsMenuEnabled and makes bound controls re-query the commands'
 * can-execute state.
 */
using Common.Infrastructure.MenuItems;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.MenuItems;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.TopToolBar.Models;
using Prism.Commands;
using System.Collections.ObjectModel;

namespace Sydalin.DAM.TopToolBar.ViewModels
{
    public class ImportViewModel : ObservableItem
    {
        #region --  Fields  --

        /// <summary>
        /// Created in the constructor and never replaced, so the event subscription made in Init
        /// lasts for the lifetime of this instance.
        /// </summary>
        private readonly ImportModel _importModel;
        private IDAMCommandMediatorContainer _damMediatorContainer;
        private bool _isMenuEnabled;
        private ObservableCollection<ICommonMenuItem> _menuItemsCollection;

        #endregion
        #region --  Construction  --

        /// <summary>
        /// Takes no dependencies; the mediator comes from the singleton container inside Init.
        /// </summary>
        public ImportViewModel()
        {
            _importModel = new ImportModel();

            Init();
        }

        #endregion
        #region --  Properties  --

        public bool IsMenuEnabled
        {
            get => _isMenuEnabled;
            set
             {
                if (_isMenuEnabled != value)
                {
                    _isMenuEnabled = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// The setter raises change notification on every assignment, even when the same instance
        /// is assigned again.
        /// </summary>
        public ObservableCollection<ICommonMenuItem> MenuItemsCollection
        {
            get => _menuItemsCollection;
            set {
                _menuItemsCollection = value;
                RaisePropertyChanged();
            }
        }

        #endregion
        #region --  Commands  --

        public DelegateCommand OpenImagesCommand { get; private set; }
        public DelegateCommand AddReferencedFolderCommand { get; private set; }
        public DelegateCommand ImportImagesCommand { get; private set; }

        #endregion
        #region --  Private Methods  --

        /// <summary>
        /// Order matters here. Each menu item captures the command reference it is given, so the
        /// commands must exist before InitMenuCollection runs; building the menu first would bind
        /// the items to null.
        /// </summary>
        private void Init()
        {
            _damMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();

            OpenImagesCommand = _damMediatorContainer.DamFilesCommands.OpenImages.ToDelegateCommand();
            AddReferencedFolderCommand = _damMediatorContainer.NodeCommands.AddRefFolder.ToDelegateCommand(null);
            ImportImagesCommand = _damMediatorContainer.NodeCommands.ImportImages.ToDelegateCommand(null);

            // Starts enabled until the model raises MenuEnabledChanged.
            IsMenuEnabled = true;

            _importModel.MenuEnabledChanged += OnMenuEnabledChanged;

            InitMenuCollection();
        }

        private void InitMenuCollection()
        {
            MenuItemsCollection = new ObservableCollection<ICommonMenuItem>();
            AddMenuItem(TranslatorExtension.Translate("Import Images..."), "", ImportImagesCommand);
            AddMenuItem(TranslatorExtension.Translate("Add Folder..."), "", AddReferencedFolderCommand);

            // Splits the first two entries from the quick-edit entry below them.
            AddSeparator();

            AddMenuItem(TranslatorExtension.Translate("Open Images for Quick Edit…"), "", OpenImagesCommand);
        }

        /// <summary>
        /// inputGesture is only display text, and every caller here passes an empty string.
        /// </summary>
        private void AddMenuItem(string name, string inputGesture, DelegateCommand command)
        {
            MenuItemsCollection.Add(new MenuSelectableItem( TranslatorExtension.Translate(name), command)
            {
                InputGestureText = inputGesture
            });
        }

        private void AddSeparator()
        {
            MenuItemsCollection.Add(new MenuSeparator("Separator"));
        }

        /// <summary>
        /// Copies the model's flag, then raises CanExecuteChanged on the open and add-folder
        /// commands so bound controls re-evaluate whether they can run.
        /// </summary>
        private void OnMenuEnabledChanged()
        {
            IsMenuEnabled = _importModel.IsMenuEnabled;
            OpenImagesCommand.RaiseCanExecuteChanged();
            AddReferencedFolderCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
