using System;
using System.Threading.Tasks;
using System.Windows;
using Common.App.ViewModels;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using static Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.Login.Views;
using Common.MVVM;
using Common.MVVM.DataModels;
using Prism.Events;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.MainContent.Models.Factories;
using Sydalin.DAM.TopMenu.ViewModels;
using Sydalin4.RightPanel.Factories;
using Sydalin4.RightPanel.ViewModels;
using Sydalin4.RightPanel.Views;
using Sydalin4.MainContent.Models;
using Unity;

namespace Sydalin4.MainContent.ViewModels
{
    /// <summary>
    /// The main window's content once the catalog is open: menu, toolbar, the module shown and the
    /// right panel. The start passes the licence screen first, then goes to the onboarding or to
    /// the first view.
    /// </summary>
    public class MainContentViewModel : ObservableItem
    {
        private readonly MainContentModel _model;
        private readonly Sydalin.DAM.MainContent.Models.MainContentModel _catalogContentModel;
        private readonly NavigationModel _navigationModel;
        private readonly RightPanelNavigationModel _rightPanelNavigationModel;
        private object _currentView;
        private object _currentRightPanelView;
        private bool _isRightPanelVisible = true;
        private bool _isPresetsPanelVisible;
        private bool _isAppArgsChecked;

        public MainContentViewModel(IImageLoader loader, IPathsProvider pathsProvider, DAMContainer container)
        {
            _model = new MainContentModel(loader, pathsProvider, container, IOContainer.Instance.Resolve<IDAMStateSettings>());

            // 016's main content: the loader that opens the selected image, the open, export, print,
            // share, import and preferences commands, and the load failures; its factory builds the
            // views this edition has none of its own for (the preview, the mask and retouch tools,
            // the library).
            _catalogContentModel = new Sydalin.DAM.MainContent.Models.MainContentModel(loader, pathsProvider, container);
            _catalogContentModel.HistoryLoadFailed += args => container.UIDispatcher.InvokeAsync(() => AskRemoveEditsAndReload(args));
            _catalogContentModel.ImageProcessingOperationFailed += AskRemoveEditsAndReload;
            // A picture that cannot be read: the user is told why, in the loader's words.
            _catalogContentModel.ImageLoadFailed += args => container.UIDispatcher.InvokeAsync(
                () => Common.CustomMessageBox.CustomMessageBox.ShowDialog(new MessageBoxInfo(args.Exception.Message, "Sydalin")));
            NavigationFactory.Instance.Initialize(container, _catalogContentModel.Loader, OnCheckActivationSuccess,
                IOContainer.Instance.Resolve<IImageReaderWrapper>(), loader);

            TopMenuViewModel = IOContainer.Instance.Resolve<TopMenuViewModel>();
            TopToolbarViewModel = IOContainer.Instance.Resolve<ITopToolbarViewModel>();
            ShortcutsViewModel = IOContainer.Instance.Resolve<ShortcutsViewModel>();

            _navigationModel = (NavigationModel)IOContainer.Instance.Resolve<INavigationModel>();
            _navigationModel.CheckActivationSuccess = OnCheckActivationSuccess;
            _navigationModel.CurrentViewChanged += view => CurrentView = view;

            _rightPanelNavigationModel = (RightPanelNavigationModel)IOContainer.Instance.Resolve<IRightPanelNavigationModel>();
            RightPanelViewModel developViewModel = CreateDevelopViewModel(container);
            _rightPanelNavigationModel.ViewFactory = page => page == NavigationToViewRightPanelEnum.Develop
                ? new RightPanelView(developViewModel) : NavigationFactory.Instance.GetRightPanelView(page);
            _rightPanelNavigationModel.CurrentViewChanged += view => CurrentRightPanelView = view;
            InitPanelsVisibility();
        }

        public TopMenuViewModel TopMenuViewModel { get; }

        public ITopToolbarViewModel TopToolbarViewModel { get; }

        public ShortcutsViewModel ShortcutsViewModel { get; }

        /// <summary>
        /// The view of the module shown (gallery, single image, a tool, licence, onboarding).
        /// </summary>
        public object CurrentView
        {
            get => _currentView;
            private set
            {
                if (_currentView != value)
                {
                    _currentView = value;
                    RaisePropertyChanged(nameof(CurrentView));
                    RaisePropertyChanged(nameof(IsCommandsEnabled));
                }
            }
        }

        /// <summary>
        /// False while the licence screen is shown: the menus and the toolbar reach nothing behind
        /// it.
        /// </summary>
        public bool IsCommandsEnabled => !(CurrentView is TrialView);

        public object CurrentRightPanelView
        {
            get => _currentRightPanelView;
            private set
            {
                if (_currentRightPanelView != value)
                {
                    _currentRightPanelView = value;
                    RaisePropertyChanged(nameof(CurrentRightPanelView));
                }
            }
        }

        public bool IsRightPanelVisible
        {
            get => _isRightPanelVisible;
            private set
            {
                _isRightPanelVisible = value;
                RaisePropertyChanged(nameof(IsRightPanelVisible));
            }
        }

        /// <summary>
        /// The looks panel (002's list of looks) under the image.
        /// </summary>
        public bool IsPresetsPanelVisible
        {
            get => _isPresetsPanelVisible;
            private set
            {
                _isPresetsPanelVisible = value;
                RaisePropertyChanged(nameof(IsPresetsPanelVisible));
            }
        }

        /// <summary>
        /// Runs the licence check; anything but an accepted licence shows the licence screen, and
        /// navigation stays locked until that screen is passed. True for an accepted licence.
        /// </summary>
        public async Task<bool> SetFirstViewLicenseAsync()
        {
            bool isLicensed = await _model.CheckLicenseAsync().ConfigureAwait(true);
            if (!isLicensed)
            {
                await _navigationModel.ShowTrialViewAsync().ConfigureAwait(true);
            }

            return isLicensed;
        }

        public void SetFirstActivatedView()
        {
            _navigationModel.SetFirstActivatedView();
            _rightPanelNavigationModel.SetFirstView();
        }

        /// <summary>
        /// The file the program was started with opens once, after the licence check: at the start
        /// for an accepted licence, else when the licence screen is passed.
        /// </summary>
        public void CheckAppArgs()
        {
            if (!_isAppArgsChecked && !NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Login))
            {
                _isAppArgsChecked = true;
                _model.OpenImageFromArgs(Environment.GetCommandLineArgs(), _catalogContentModel.CommandManager);
            }
        }

        public void LoadImageFromSettings()
        {
            _model.SelectImageFromSettings();
        }

        /// <summary>
        /// The Develop page is this edition's right panel (033); the Library and Info pages come
        /// from 016's factory. Its model is made at the start, as 016's factory makes its own: it
        /// binds the layer, mask and panel commands of the menus and follows the images opened
        /// before the page is first shown.
        /// </summary>
        private static RightPanelViewModel CreateDevelopViewModel(DAMContainer container)
        {
            var rightPanelViewModel = new RightPanelViewModel(container.RenderManager, IOContainer.Instance.Resolve<FiltersTabsFactory>(),
                IOContainer.Instance.Resolve<IDAMSettings>(), container);
            rightPanelViewModel.Init();
            return rightPanelViewModel;
        }

        /// <summary>
        /// The panels' show and hide commands (toolbar, View menu, shortcuts) act on the panels the
        /// main content places; each change is announced, so the toolbar and the menus follow it.
        /// The right panel's pages come up through its navigation.
        /// </summary>
        private void InitPanelsVisibility()
        {
            var events = EventContainer.EventInstance.EventAggregator;
            var panels = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PanelsVisibilityCommands;
            panels.RightPanelVisibilityChange.ActionExecute = () => events.GetEvent<RightPanelVisibilityChanged>().Publish(!IsRightPanelVisible);
            panels.PresetsPanelVisibilityChange.ActionExecute = () => events.GetEvent<PresetsPanelVisibilityChanged>().Publish(!IsPresetsPanelVisible);
            panels.PanelsVisibilityChange.ActionExecute = () =>
            {
                bool isVisible = !(IsRightPanelVisible || IsPresetsPanelVisible);
                events.GetEvent<RightPanelVisibilityChanged>().Publish(isVisible);
                events.GetEvent<PresetsPanelVisibilityChanged>().Publish(isVisible);
                events.GetEvent<PanelsVisibilityChanged>().Publish(isVisible);
            };
            var pages = events.GetEvent<NavigationToModuleRightPanelEvent>();
            panels.LibraryPanelVisibilityChange.ActionExecute = () => pages.Publish(NavigationToViewRightPanelEnum.Library);
            panels.EditPanelVisibilityChange.ActionExecute = () => pages.Publish(NavigationToViewRightPanelEnum.Develop);
            panels.FiltersPanelVisibilityChange.ActionExecute = () => pages.Publish(NavigationToViewRightPanelEnum.Develop);
            panels.InfoPanelVisibilityChange.ActionExecute = () => pages.Publish(NavigationToViewRightPanelEnum.Info);
            panels.ImageInfoVisibilityChange.ActionExecute = () =>
            {
                bool isInfo = _rightPanelNavigationModel.IsDevelopMode;
                pages.Publish(isInfo ? NavigationToViewRightPanelEnum.Info : NavigationToViewRightPanelEnum.Develop);
                events.GetEvent<Common.Infrastructure.Events.ImageInfoVisibilityChangedEvent>().Publish(isInfo);
            };
            events.GetEvent<RightPanelVisibilityChanged>().Subscribe(isVisible => IsRightPanelVisible = isVisible, ThreadOption.PublisherThread, true);
            events.GetEvent<PresetsPanelVisibilityChanged>().Subscribe(isVisible => IsPresetsPanelVisible = isVisible, ThreadOption.PublisherThread, true);
        }

        /// <summary>
        /// The edits of the image cannot be applied: the last one or all of them are taken away and
        /// the image is opened again, or it stays as it is.
        /// </summary>
        private void AskRemoveEditsAndReload(IPropagateExceptionEventArgs<IDAMImageModel> args)
        {
            var info = new MessageBoxInfo(string.Format("The edits of {0} cannot be applied.".Translate(), args.Model?.FileName), "Sydalin",
                MessageBoxButton.YesNoCancel)
            {
                YesButtonText = "Remove last step".Translate(),
                NoButtonText = "Remove all edits".Translate()
            };
            switch (Common.CustomMessageBox.CustomMessageBox.ShowDialog(info))
            {
                case MessageBoxResult.Yes:
                    _catalogContentModel.RemoveLastStepAndReload(args.Model);
                    break;
                case MessageBoxResult.No:
                    _catalogContentModel.RemoveAllImageHistoryAndReload(args.Model);
                    break;
            }
        }

        /// <summary>
        /// The licence screen passed: the onboarding for an empty catalog, else the first view; on
        /// either the file the program was started with opens. A trial that the licence checker did
        /// not accept leaves navigation locked, and the licence screen stays with the menus and the
        /// shortcuts off.
        /// </summary>
        private void OnCheckActivationSuccess()
        {
            if (_model.IsOnboardingNeeded())
            {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Onboarding);
                // The file given opens here too, which ends the onboarding.
                CheckAppArgs();
            }
            else
            {
                SetFirstActivatedView();
                if (NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Login))
                {
                    return;
                }

                TopMenuViewModel.SetContentDisabled(false);
                ShortcutsViewModel.InitShortcuts();
                // The toolbar's buttons wait for the licence screen to be passed.
                EventContainer.EventInstance.EventAggregator.GetEvent<TrialChanged>().Publish();
                CheckAppArgs();
            }
        }
    }
}
