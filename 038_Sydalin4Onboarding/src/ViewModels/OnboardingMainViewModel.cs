/*
 * Drives the onboarding screen. It shows the current catalog path, lets the user pick a new
 * catalog location through a folder dialog, and offers adding a reference folder. Entering the
 * view puts the toolbar into onboarding mode and disables the top menu. Leaving restores both,
 * sets up navigation, licence trial, shortcuts, gallery loading and the right panel, clears the
 * first-launch flag, and maximizes the main window. Catalog changes go through
 * OnboardingMainModel, and a false result from it opens an error dialog.
 */
using System.Windows;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using static Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.Localizer.Helpers;
using Common.CustomMessageBox;
using Common.Licensing.Models;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.TopMenu.ViewModels;
using Sydalin4.Onboarding.Models;
using Prism.Commands;

namespace Sydalin4.Onboarding.ViewModels
{
    public class OnboardingMainViewModel : ObservableItem, INavigateAware
    {
        private readonly IDispatcher _dispatcher;
        private readonly TopMenuViewModel _topMenuViewModel;
        private readonly ITopToolbarViewModel _topToolbar;
        private readonly IShortcutsViewModel _shortcutsViewModel;
        private readonly IDAMSettings _settings;
        private readonly GalleryManager _galleryManager;
        private readonly INavigationModel _navigationModel;
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
        private readonly OnboardingMainModel _model;

        private string _newCatalogPath;
        private ICommand _changeCatalogPathCommand;
        private ICommand _addFolderCommand;

        public string NewCatalogPath
        {
            get => _newCatalogPath;
            set
            {
                // Only a real change raises PropertyChanged, so assigning the same path again does
                // not refresh bindings.
                if (_newCatalogPath != value)
                {
                    _newCatalogPath = value;
                    RaisePropertyChanged(nameof(NewCatalogPath));
                }
            }
        }

        public string NewCatalogLocate => "Your new <AppName> catalog is located here:".Translate();

        public string WelcomeToSydalin => "Welcome to <AppName>".Translate();


        /// <summary>
        /// Created on first access and then cached, so every binding gets the same command
        /// instance.
        /// </summary>
        public ICommand ChangeCatalogPathCommand => _changeCatalogPathCommand ?? (_changeCatalogPathCommand = new DelegateCommand(ChangeCatalogPathCommandExecute));

        /// <summary>
        /// The catalog's Add Folder (the menu is off here); the folder added shows in the gallery,
        /// which leaves the onboarding.
        /// </summary>
        public ICommand AddFolderCommand => _addFolderCommand ?? (_addFolderCommand =
            CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().NodeCommands.AddRefFolder.ToDelegateCommand(null));

        public OnboardingMainViewModel(IDispatcher dispatcher,
            TopMenuViewModel topMenuViewModel,
            ITopToolbarViewModel topToolbar,
            IShortcutsViewModel shortcutsViewModel,
            IDAMSettings settings,
            GalleryManager galleryManager,
            INavigationModel navigationModel,
            IRightPanelNavigationModel rightPanelNavigationModel)
        {
            _dispatcher = dispatcher;
            // The model is built here rather than injected, and its constructor resolves the DAM
            // mediator from the shared container at that moment.
            _model = new OnboardingMainModel();
            _topToolbar = topToolbar;
            _topMenuViewModel = topMenuViewModel;
            _shortcutsViewModel = shortcutsViewModel;
            _settings = settings;
            _galleryManager = galleryManager;
            _navigationModel = navigationModel;
            _rightPanelNavigationModel = rightPanelNavigationModel;
            // Runs after all fields are assigned, because it reads settings and rewires the Close
            // command.
            Init();
        }

        public void OnNavigateTo(IImageDocument document)
        {
            // These two changes stay in effect until OnNavigateFrom undoes them.
            _topToolbar.SetOnboardingView(true);
            _topMenuViewModel.SetContentDisabled(true);
        }

        public void OnNavigateFrom()
        {
            // Undoes the changes made in OnNavigateTo, then sets up the normal workspace.
            _topMenuViewModel.SetContentDisabled(false);
            _topToolbar.SetOnboardingView(false);
            _navigationModel.SetLoadAfterOnboardingState(true);
            _navigationModel.SetFirstActivatedView();
            // The unlock goes through the licence checker, which unlocks only for a licence or a
            // trial it accepted; leaving for the licence screen keeps its lock.
            LicenseChecker.Instance.OnContinueTrial();
            _shortcutsViewModel.InitShortcuts();
            _galleryManager.RaiseReadyForImagesLoading();
            _rightPanelNavigationModel.SetFirstView();
            _settings.IsFirstLaunch = false;
            SetMainWindowSetting();
            // Published after the trial call and the settings update, so subscribers see the state
            // those steps produced.
            EventContainer.EventInstance.EventAggregator.GetEvent<TrialChanged>()
                .Publish();
        }


        private void Init()
        {
            ICommonCommandMediatorContainer commonCommandContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            // Replaces the shared Close command's action, so closing shuts down the application
            // through ApplicationHelper with this view model's dispatcher.
            commonCommandContainer.FilesCommands.Close.ActionExecute = CloseApplication;
            // Starts from the last catalog path saved in the DAM settings, read through
            // SettingsProvider rather than the injected _settings.
            NewCatalogPath = SettingsProvider.DAMSettings.LastCatalogPath;
        }

        private void SetMainWindowSetting()
        {
            // Does nothing when there is no current application or main window.
            if (Application.Current?.MainWindow is { } mainWindow)
            {
                // Makes the main window manually placed, resizable, free of content sizing, and
                // maximized.
                mainWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                mainWindow.ResizeMode = ResizeMode.CanResize;
                mainWindow.SizeToContent = SizeToContent.Manual;
                mainWindow.WindowState = WindowState.Maximized;
            }
        }

        private void CloseApplication()
        {
            ApplicationHelper.CloseApplication(_dispatcher);
        }

        private void ChangeCatalogPathCommandExecute()
        {
            // A null or empty result means no location was chosen, so nothing changes and no
            // message is shown.
            var catalogFullPath = CatalogOperationsManager.CreateCatalogPathUsingFolderDialog("", "");
            if (!string.IsNullOrEmpty(catalogFullPath))
            {
                bool operationResult = _model.TrySetNewCatalogPath(catalogFullPath);
                // The displayed path changes only after the catalog command succeeded, so a
                // failure leaves the old path on screen.
                if (operationResult)
                {
                    NewCatalogPath = catalogFullPath;
                }
                else
                {
                    ShowChangeCatalogPathFailed("Can't change Catalog location".Translate());
                }
            }
        }

        private void ShowChangeCatalogPathFailed(string errorMessage)
        {
            string caption = "Catalog location didn't changed".Translate();
            string message = errorMessage;

            // An OK-only box with no click handlers, which only informs the user.
            MessageBoxInfo info = new MessageBoxInfo(
                messageBoxText: message,
                caption: caption,
                button: MessageBoxButton.OK,
                onOkClick: null,
                onCancelClick: null);

            CustomMessageBox.ShowDialog(info);
        }
    }
}
