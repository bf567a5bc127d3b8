/*
 * Adds the onboarding flow to the main window base. When onboarding reports a created catalog path
 * and the selected folders, the returned callback clears the first-launch flag and builds the
 * container for that path. It then posts main-content and top-menu setup to the UI dispatcher,
 * imports the folders under the root node while reporting progress to the onboarding view model,
 * and finally selects the all-photos node. Exceptions from this sequence are logged and not
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Logics.Loggers;
using Sydalin.Core.Managers;
using Sydalin.DAM.Core;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin.DAM.Library.ViewModels;
using Sydalin.DAM.Onboarding;
using Sydalin.DAM.Onboarding.Models;
using Sydalin.DAM.Onboarding.Progresses;
using Sydalin.DAM.Onboarding.ViewModels;
using Unity;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.DataModels.Abstract;
using Common.MVVM;
using Sydalin.DAM.Core.Helpers;

namespace Common.App.ViewModels
{
    public abstract class Sydalin3MainWindowViewModel<T> : MainWindowViewModelBase<T> where T : ObservableItem
    {
        private OnboardingMainViewModel _onboardingMainViewModel;
        public OnboardingMainViewModel OnboardingMainViewModel
        {
            get => _onboardingMainViewModel;
            set 
            {
                if (_onboardingMainViewModel != value)
                {
                    _onboardingMainViewModel = value;
                    RaisePropertyChanged(nameof(OnboardingMainViewModel));
                }
            }
        }

        protected abstract void InitMainContent(DAMContainer container, string path);

        /// <summary>
        /// The async lambda is exposed as an Action, so it runs as async void and no caller can
        /// observe its failures. The try/catch is the only place where those exceptions are
        /// handled.
        /// </summary>
        protected Action<string, List<ImageFolderModel>> GetOnboardingCatalogCreatedAction()
        {
            return async (path, folders) =>
            {
                try
                {
                    await OnOnboardingCatalogCreatedAsync(path, folders);
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            };
        }
        
        private async Task OnOnboardingCatalogCreatedAsync(string path, List<ImageFolderModel> folders)
        {
            var settings = SettingsProvider.DAMSettings;

            // now real first open
            settings.IsFirstLaunch = false;

            var provider = IOContainer.Instance.Resolve<IDAMPathsProvider>();
            var dialog = IOContainer.Instance.Resolve<ICatalogDialog>();
            var logic = new CatalogPathCreator(provider, dialog, path);
            // ConfigureAwait(false) lets the rest of the method continue off the UI thread, which
            // is why the UI setup below goes through the dispatcher.
            var container = await GetContainerAsync(logic).ConfigureAwait(false);
            
            // Not awaited, so InitMainContent and the top-menu update can run while node
            // initialisation and the import continue here.
            container.UIDispatcher.InvokeAsync(() =>
            {
                InitMainContent(container, path);
                TopMenuViewModel.SetContainer(container);
            }).DontAwait();

            var nodeManager = container.NodeManager;
            await nodeManager.InitNodesAsync();

            // Evaluated lazily, so the folders are enumerated when the importer reads them. For
            // example, three selected folders produce three parameter sets, each with the root
            // folder as parent.
            var foldersInfo = folders.Select(folder =>
                     new AddFolderParameters(folder.FolderPath, nodeManager.RootFolder, true, false, false, true));

            // Import progress is reported to the onboarding view model held in
            // OnboardingMainViewModel at this point.
            var progress = new OnboardingProgressReporter(OnboardingMainViewModel);
            await container.FolderImporter.AddNewFolderAsync(foldersInfo, progress).ConfigureAwait(false);

            // Runs only after the import has finished, so the all-photos node is selected once the
            // imported folders are present.
            nodeManager.NodeNavigator.SetAllPhotosAsCurrentNode();
        }


    }
}
