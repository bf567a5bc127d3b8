/*
 * Base view model for the main window. It holds the top menu, the main window content and the
 * lazily created DAM container. Derived classes implement InitializeAsync and supply the main
 * content view model. They get the container through GetContainerAsync, which resolves it from the
 * global IOContainer and initialises its managers once. The helper overload of
 * CreateMainContentViewModel gathers the image reader, loader, paths provider and first-launch
 * flag from the container and settings, then passes them to the abstract factory.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels.Migration;
using Common.MVVM;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Core.Helpers;
using Sydalin.DAM.TopMenu.ViewModels;
using Unity;

namespace Common.App.ViewModels
{
    public abstract class MainWindowViewModelBase<T> : ObservableItem, IMainWindowViewModelBase
        where T : ObservableItem
    {
        private TopMenuViewModel _topMenuViewModel;
        private FrameworkElement _mainWindowContent;

        public abstract Task InitializeAsync(MigrationResult migrationResult);

        protected abstract T CreateMainContentViewModel(DAMContainer container,
            IImageReaderWrapper reader, IImageLoader loader, IPathsProvider pathsProvider, bool isFirstLaunch);

        /// <summary>
        /// Null until GetContainerAsync first runs. It is assigned before InitManagersAsync is
        /// awaited.
        /// </summary>
        public DAMContainer Container { get; protected set; }

        public ShortcutsViewModel ShortcutsViewModel { get; }

        /// <summary>
        /// Change notification is raised only when the reference actually changes, so assigning the
        /// same element again does not trigger a UI refresh.
        /// </summary>
        public FrameworkElement MainWindowContent
        {
            get => _mainWindowContent;
            set
            {
                if (_mainWindowContent != value)
                {
                    _mainWindowContent = value;
                    RaisePropertyChanged(nameof(MainWindowContent));
                }
            }
        }

        public TopMenuViewModel TopMenuViewModel
        {
            get => _topMenuViewModel;
            set
            {
                if (_topMenuViewModel != value)
                {
                    _topMenuViewModel = value;
                    RaisePropertyChanged(nameof(TopMenuViewModel));
                }

            }
        }
        /// <summary>
        /// ShortcutsViewModel comes from the global IOContainer, so that container must already be
        /// configured before any derived view model is constructed.
        /// </summary>
        protected MainWindowViewModelBase()
        {
            ShortcutsViewModel = IOContainer.Instance.Resolve<ShortcutsViewModel>();
        }
        
        /// <summary>
        /// Only the first call resolves the container and awaits InitManagersAsync with the given
        /// path creator. Later calls return the stored container and ignore their pathCreator
        /// argument.
        /// </summary>
        protected async Task<DAMContainer> GetContainerAsync(ICatalogPathCreator pathCreator)
        {
            if (Container == null)
            {
                Container = IOContainer.Instance.Resolve<DAMContainer>();
                await Container.InitManagersAsync(pathCreator);
            }

            return Container;
        }

        /// <summary>
        /// Both Application.Current and its MainWindow may be null. In that case nothing is
        /// changed. Otherwise the window is set to be resizable and maximised, with manual
        /// placement and manual sizing.
        /// </summary>
        protected void SetMainWindowSetting()
        {
            var mainWindow = Application.Current?.MainWindow;

            if (mainWindow != null)
            {
                mainWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                mainWindow.ResizeMode = ResizeMode.CanResize;
                mainWindow.SizeToContent = SizeToContent.Manual;
                mainWindow.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Reads IsFirstLaunch at call time, so a flag cleared earlier, as in the onboarding flow,
        /// is seen as false here.
        /// </summary>
        protected T CreateMainContentViewModel(DAMContainer container, string path = null)
        {
            var reader = IOContainer.Instance.Resolve<IImageReaderWrapper>();
            var pathsProvider = IOContainer.Instance.Resolve<IPathsProvider>();
            var loader = IOContainer.Instance.Resolve<IImageLoader>();
            var isFirstLaunch = SettingsProvider.DAMSettings.IsFirstLaunch;
            return CreateMainContentViewModel(container, reader, loader, pathsProvider, isFirstLaunch);
        }
    }
}
