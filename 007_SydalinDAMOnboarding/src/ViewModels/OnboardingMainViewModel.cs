/*
 * Runs the onboarding wizard: it builds a fixed list of nine screen view models, shows one at a
 * time through CurrentView, and exposes Next and Back commands plus derived properties for the
 * navigation panel. Screens call back through IOnboardingItemsCallBack to move, register a
 * progress listener, set the new catalog path and hand over folders, which are forwarded once
 * through NewCatalogCreated. Every navigation notifies the leaving and entering screens, refreshes
 * bound state, restarts the animation flag and sends an analytics event for the target screen.
 * Construction also hooks the shared Close command to shut the application down.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.Licensing.Models;
using Common.MVVM;
using Common.Web.Interfaces;
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Models;
using Prism.Commands;
using Unity;

#endregion

namespace Sydalin.DAM.Onboarding.ViewModels
{
    public class OnboardingMainViewModel : ObservableItem, IOnboardingItemsCallBack
    {
        #region Fields

        private readonly IDispatcher _dispatcher;
        private int _currentViewNumber;
        private List<IOnboardingItem> _itemsList;
        private FrameworkElement _currentView;
        private ICommand _next;
        private ICommand _back;
        private bool _startAnimation;
        private HorizontalAlignment _contentHorizontalAlignment;
        /// <summary>
        /// Set on the first LoadFolders call and never cleared, so later calls are ignored.
        /// </summary>
        private bool _isFoldersLoadingStarted;
        private Action<double> _loadProgress;
        private string _newCatalogPath;

        #endregion

        #region Properties
        public ICommand Next => _next ?? (_next = new DelegateCommand(NextExecute, NextCanExecute));

        public ICommand Back => _back ?? (_back = new DelegateCommand(BackExecute, BackCanExecute));

        public FrameworkElement CurrentView
        {
            get { return _currentView; }
            set
            {
                _currentView = value;
                RaisePropertyChanged(nameof(CurrentView));
            }
        }

        public int CurrentViewNumber => _currentViewNumber + 1;

        public int ViewsCount => _itemsList.Count;

        /// <summary>
        /// Hidden only on the welcome screen at index 0.
        /// </summary>
        public bool NavigationPanelVisible => _currentViewNumber != 0;

        public bool NextVisible => CheckNextVisible();

        public bool BackVisible => CheckBackVisible();

        public bool StartAnimation
        {
            get { return _startAnimation; }
            set
            {
                _startAnimation = value;
                RaisePropertyChanged(nameof(StartAnimation));
            }
        }

        public HorizontalAlignment ContentHorizontalAlignment
        {
            get { return _contentHorizontalAlignment; }
            set
            {
                _contentHorizontalAlignment = value;
                RaisePropertyChanged(nameof(ContentHorizontalAlignment));
            }
        }

        #endregion

        public event Action OnboardingFinished;

        public event Action<string, List<ImageFolderModel>> NewCatalogCreated;

        public OnboardingMainViewModel(IDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
            // Routes the shared Close command to CloseApplication through the mediator singleton.
            var commandMediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            commandMediatorContainer.FilesCommands.Close.ActionExecute = CloseApplication;
            InitItems();
            _currentViewNumber = 0;
            ContentHorizontalAlignment = HorizontalAlignment.Right;
            // Initial display: with the index already 0, NavigateTo(0) sets alignment to Left,
            // calls NavigateFrom(0) and NavigateTo(0) on the welcome screen, and sends the launch
            // analytics event.
            NavigateTo(0);
        }

        private void InitItems()
        {
            _itemsList = new List<IOnboardingItem>();
            // Each screen receives the list count before it is added, which equals its own
            // position: the welcome screen gets 0 and the last screen gets 8.
            _itemsList.Add(new OnboardingWelcomeViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingImagesViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingWorkWithFilesViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingLibraryViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingLooksViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingEditingViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingWorkspacesViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingExportViewModel(this, _itemsList.Count));
            _itemsList.Add(new OnboardingLetsGoViewModel(this, _itemsList.Count));
        }

        private bool CheckNextVisible()
        {
            // False only on the last screen; with nine items that is index 8.
            var isNextVisible = _currentViewNumber != _itemsList.Count - 1;
            return isNextVisible;
        }

        private bool CheckBackVisible()
        {
            // Hides Back only on the screen at index 2; BackCanExecute itself still allows going
            // back from any index above 0.
            var isBackVisible = _currentViewNumber != 2;
            return isBackVisible;
        }

        #region Implementation of IOnboardingItemsCallBack

        void IOnboardingItemsCallBack.Next()
        {
            // Checks the range first, so a screen calling Next on the last item is ignored instead
            // of indexing past the list.
            if (NextCanExecute())
                NextExecute();
        }

        void IOnboardingItemsCallBack.Back()
        {
            if (BackCanExecute())
                BackExecute();
        }

        void IOnboardingItemsCallBack.LoadFolders(List<ImageFolderModel> folders)
        {
            // Only the first call raises NewCatalogCreated; it passes whatever path was last set,
            // so SetNewCatalogPath must come before this call.
            if (!_isFoldersLoadingStarted)
            {
                _isFoldersLoadingStarted = true;
                NewCatalogCreated?.Invoke(_newCatalogPath, folders);
            }
        }

        void IOnboardingItemsCallBack.FinishOnboarding()
        {
            // Raises the event first, then starts the analytics send without awaiting the returned
            // task.
            OnboardingFinished?.Invoke();
            ((IOnboardingItemsCallBack)this).SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingLetsGoClicked);
        }

        async Task IOnboardingItemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum analyticsEvent)
        {
            // Resolves the helper from the container on every call and passes the current trial
            // flag from the license checker.
            var analyticsHelper = IOContainer.Instance.Resolve<IAnalyticsHelper>();
            await analyticsHelper.SendAnalyticsAsync(analyticsEvent, LicenseChecker.Instance.IsTrial, null, "");
        }

        void IOnboardingItemsCallBack.SetLoadProgressCallBack(Action<double> progressCallBack)
        {
            _loadProgress = progressCallBack;
        }

        void IOnboardingItemsCallBack.SetNewCatalogPath(string path)
        {
            _newCatalogPath = path;
        }

        #endregion

        public bool CanNavigateTo(int viewNumber)
        {
            // Valid indices are 0 through Count - 1; Next and Back use this for their can-execute
            // checks, e.g. Back from 0 asks about -1 and is refused.
            var canNavigate = viewNumber >= 0 && viewNumber < _itemsList.Count;
            return canNavigate;
        }

        public void NavigateTo(int viewNumber)
        {
            // Compares against the old index before it is updated: moving from 2 to 3 gives Right,
            // from 3 to 2 gives Left.
            ContentHorizontalAlignment = viewNumber > _currentViewNumber ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            // No range check here: an invalid index throws from the list indexer only after the
            // current screen's NavigateFrom has run, so callers check CanNavigateTo first.
            _itemsList[_currentViewNumber].NavigateFrom(viewNumber);
            CurrentView = _itemsList[viewNumber].View;
            // The entering screen receives the index it came from, not its own.
            _itemsList[viewNumber].NavigateTo(_currentViewNumber);
            // Updated before the notifications below because the raised properties and command
            // checks read it.
            _currentViewNumber = viewNumber;
            RaisePropertyChanged(nameof(CurrentViewNumber));
            RaisePropertyChanged(nameof(NavigationPanelVisible));
            RaisePropertyChanged(nameof(NextVisible));
            RaisePropertyChanged(nameof(BackVisible));
            ((DelegateCommand)Back).RaiseCanExecuteChanged();
            ((DelegateCommand)Next).RaiseCanExecuteChanged();
            // Setting false then true makes the bound value change on every navigation, so the
            // animation can restart even when it was already true.
            StartAnimation = false;
            StartAnimation = true;
            SendNavigationAnalytics(viewNumber);
        }

        public void SetLoadProgress(double loadProgress)
        {
            // Forwards to the callback a screen registered; before registration, progress is
            // dropped.
            _loadProgress?.Invoke(loadProgress);
        }

        private void SendNavigationAnalytics(int viewNumber)
        {
            var itemsCallBack = this as IOnboardingItemsCallBack;
            if (itemsCallBack is null)
                return;
            // Maps each screen index 0 to 8 to its analytics event; other indices send nothing,
            // and the returned tasks are not awaited.
            switch (viewNumber)
            {
                case 0:
                    itemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingOnboardingLaunched);
                    break;
                case 1:
                    itemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum.OnboardingGetStartedClicked);
                    break;
                case 2:
                    itemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum.Onboarding2ScreenPassed);
                    break;
                case 3:
                    itemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum.Onboarding3ScreenPassed);
                    break;
                case 4:
                    itemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum.Onboarding4ScreenPassed);
                    break;
                case 5:
                    itemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum.Onboarding5ScreenPassed);
                    break;
                case 6:
                    itemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum.Onboarding6ScreenPassed);
                    break;
                case 7:
                    itemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum.Onboarding7ScreenPassed);
                    break;
                case 8:
                    itemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum.Onboarding8ScreenPassed);
                    break;
            }
        }

        private void NextExecute()
        {
            NavigateTo(_currentViewNumber + 1);
        }

        private bool NextCanExecute()
        {
            return CanNavigateTo(_currentViewNumber + 1);
        }

        private void BackExecute()
        {
            NavigateTo(_currentViewNumber - 1);
        }

        private bool BackCanExecute()
        {
            return CanNavigateTo(_currentViewNumber - 1);
        }


        private void CloseApplication()
        {
            ApplicationHelper.CloseApplication(_dispatcher);
        }
    }
}
