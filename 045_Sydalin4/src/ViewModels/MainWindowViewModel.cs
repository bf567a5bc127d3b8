using System.Threading.Tasks;
using Common.App.ViewModels;
using Common.Infrastructure.Logics;
using static Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Web.Interfaces;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Logics;
using Sydalin4.Core.Migration;
using Sydalin4.MainContent.ViewModels;
using Sydalin4.MainContent.Views;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin.DAM.TopMenu.ViewModels;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.DAM.Core.Settings;
using Common.Infrastructure.Common.Extensions;
using Common.Plugin;
using Unity;

namespace Sydalin4.ViewModels
{
    /// <summary>
    /// Builds the main content after the catalog opens. The top menu stays disabled until the
    /// gallery path enables it.
    /// </summary>
    public class MainWindowViewModel : MainWindowViewModelBase<MainContentViewModel>
    {
        #region Private members

        private MainContentViewModel _mainContentViewModel;

        #endregion Private members

        #region Properties

        public MainContentViewModel MainContentViewModel
        {
            get { return _mainContentViewModel; }
            set
            {
                // Raises PropertyChanged only on a real change.
                if (_mainContentViewModel != value)
                {
                    _mainContentViewModel = value;
                    RaisePropertyChanged(nameof(MainContentViewModel));
                }
            }
        }

        #endregion Properties

        #region Constructor

        public MainWindowViewModel()
        {
            Init();
        }

        #endregion Constructor
        #region Private methods

        private void Init()
        {
            // Resolved in the constructor, so the menu exists and is disabled before
            // InitializeAsync runs.
            TopMenuViewModel = IOContainer.Instance.Resolve<TopMenuViewModel>();

            // Disable at start so user couldn't do anything.
            TopMenuViewModel.SetContentDisabled(true);
        }

        #endregion Private methods

        /// <summary>
        /// Initialize all resources for <see cref="MainWindowViewModel"/> and <see cref="MainContentViewModel"/> objects
        /// because only then we can show <see cref="MainWindow"/>
        /// </summary>
        public override async Task InitializeAsync(MigrationResult migrationResult)
        {
            ICatalogPathCreator pathCreator;
            // Only a successful migration supplies the catalog path. Any other status falls back
            // to the usual path lookup, which can show the catalog dialog; a last catalog the
            // migration could not read goes to that dialog as a missing one does.
            if (migrationResult.Status == MigrationStatus.MigratedOk)
            {
                pathCreator = new MigrationCatalogPathCreator(migrationResult.NewCatalogPath);
            }
            else
            {
                var pathProvider = IOContainer.Instance.Resolve<IDAMPathsProvider>();
                var dialog = IOContainer.Instance.Resolve<ICatalogDialog>();
                pathCreator = new CatalogPathCreator(pathProvider, dialog) { IsLastCatalogUnreadable = migrationResult.Status == MigrationStatus.Error };
            }

            // Stays on the dispatcher thread because WPF views are created below.
            var container = await GetContainerAsync(pathCreator).ConfigureAwait(true);

            MainContentViewModel = CreateMainContentViewModel(container);

            TopMenuViewModel.SetContainer(container);

            MainWindowContent = new MainContentView()
            {
                DataContext = MainContentViewModel
            };

            // Started here so node loading runs alongside the license check, and awaited further
            // down.
            var initNodesTask = container.NodeManager.InitNodesAsync();

            // If trial expired, no existing nodes are displayed and some options are not active.
            bool isLicensed = await MainContentViewModel.SetFirstViewLicenseAsync().ConfigureAwait(true);

            // When we have trial expired state, then we need to wait for node init
            // otherwise in first node screen we would not see data.
            await initNodesTask.ConfigureAwait(true);

            // Runs after node init completes, so the onboarding check sees loaded nodes and
            // collections.
            InitContent(container, isLicensed);
        }

        protected override MainContentViewModel CreateMainContentViewModel(
            DAMContainer container,
            IImageReaderWrapper reader,
            IImageLoader loader,
            IPathsProvider pathsProvider,
            bool isFirstLaunch) =>
                new MainContentViewModel(loader, pathsProvider, container);

        private void InitContent(DAMContainer container, bool isLicensed)
        {
            // We can write it even before all actual loading begins.
            var imagesCount = container.ImagesManager.GetTotalImagesCount();
            IOContainer.Instance.Resolve<IAnalyticsHelper>().SendAnalyticsAsync(
                AnalyticsEventsEnum.StartupImagesCount,
                Common.Licensing.Models.LicenseChecker.Instance.IsTrial,
                imagesCount).DontAwait();

            // The onboarding branch leaves the top menu disabled.
            if (CheckOnboardingNeeded(container))
            {
                // Pre-built gallery for Onboarding.
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Onboarding);
                // For an accepted licence the file given opens now; behind the licence screen, once
                // it is passed.
                MainContentViewModel.CheckAppArgs();
            }
            else
            {
                // Enable View/Gallery after Initialize. Behind the licence screen the menus and
                // the shortcuts wait for the licence checker to unlock (OnCheckActivationSuccess).
                TopMenuViewModel.SetContentDisabled(!isLicensed);

                MainContentViewModel.SetFirstActivatedView();
                PrepareContent(container, isLicensed);
                // After the gallery is ready, so the file the program was started with is found in it.
                MainContentViewModel.CheckAppArgs();
            }
        }

        /// <summary>
        /// Onboarding is needed only outside plugin mode and when the catalog has no images, nodes
        /// or collections. An empty new catalog gives true.
        /// </summary>
        private bool CheckOnboardingNeeded(DAMContainer container)
        {
            var isPluginMode = PluginHelper.Instance.IsPluginMode;
            var hasImages = container.ImagesManager.HasImages();
            var hasNodes = container.NodeManager.HasNodes() || container.NodeManager.HasCollections();
            return !isPluginMode && !hasNodes && !hasImages;
        }

        private void PrepareContent(DAMContainer container, bool isLicensed)
        {
            container.GalleryManager.RaiseReadyForImagesLoading();
            MainContentViewModel.LoadImageFromSettings();
            if (isLicensed)
            {
                ShortcutsViewModel.InitShortcuts();
                // The toolbar's buttons wait for the licence screen to be passed, which an accepted
                // licence never shows.
                EventContainer.EventInstance.EventAggregator.GetEvent<TrialChanged>().Publish();
            }
            // Cleared last and only on the gallery path. If an earlier step throws, or the
            // onboarding branch is taken, the flag stays true.
            SettingsProvider.DAMSettings.IsFirstLaunch = false;
        }
    }
}
