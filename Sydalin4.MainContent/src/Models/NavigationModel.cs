using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Interfaces;
using Common.Crop.Views;
using Common.GLImageView.ViewModels;
using Common.GLImageView.Views;
using Common.Hand.Views;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics;
using Common.Login.Views;
using Common.SetOrientation.Views;
using Common.Transform.Views;
using Prism.Events;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Gallery.ViewModels;
using Sydalin.DAM.Gallery.Views;
using Sydalin.DAM.MainContent.Models.Factories;
using Sydalin4.Onboarding.ViewModels;
using Sydalin4.Onboarding.Views;
using Unity;

namespace Sydalin4.MainContent.Models
{
    /// <summary>
    /// Shows the module that NavigationManager publishes: builds its view once, tells the view
    /// model left (OnNavigateFrom, or OnNavigateFromAsync awaited) and the one shown (OnNavigateTo). A module with
    /// no view in this edition leaves the current view in place.
    /// </summary>
    public class NavigationModel : INavigationModel
    {
        private readonly DAMContainer _container;
        private readonly IEventAggregator _eventAggregator;
        private readonly Dictionary<NavigationToViewEnum, FrameworkElement> _views = new Dictionary<NavigationToViewEnum, FrameworkElement>();
        private FrameworkElement _currentView;
        private GLImageView _imageView;
        private bool _isLoadAfterOnboarding;

        public NavigationModel(DAMContainer container)
        {
            _container = container;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread, true);
            NavigationManager.Instance.ChangeModule += OnNavigationToModule;
        }

        public event Action<object> CurrentViewChanged;

        /// <summary>
        /// This edition has no left panel of its own; the event is part of the shared navigation.
        /// </summary>
        public event Action<object> CurrentLeftPanelViewModelChanged;

        /// <summary>
        /// Runs when the licence screen is passed (activation or a continued trial); set by the
        /// main content, which decides between onboarding and the first view.
        /// </summary>
        public Action CheckActivationSuccess { get; set; }

        /// <summary>
        /// The gallery; after the onboarding it shows All Photos, the folders just added.
        /// </summary>
        public void SetFirstActivatedView()
        {
            if (_isLoadAfterOnboarding)
            {
                _container.NodeManager.NodeNavigator.SetAllPhotosAsCurrentNode();
            }

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Gallery);
        }

        /// <summary>
        /// Goes to the licence screen, which navigation reaches even while it is locked; true when
        /// it is shown.
        /// </summary>
        public async Task<bool> ShowTrialViewAsync()
        {
            await _container.UIDispatcher.InvokeAsync(() => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Login));
            return NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Login);
        }

        public void SetLoadAfterOnboardingState(bool state)
        {
            _isLoadAfterOnboarding = state;
        }

        /// <summary>
        /// Lets the view model shown go (on exit).
        /// </summary>
        public void Close()
        {
            (_currentView?.DataContext as INavigateAware)?.OnNavigateFrom();
            SetCurrentView(null);
        }

        /// <summary>
        /// The side panels belong to the catalog and the editor; the licence and onboarding screens
        /// take the whole window.
        /// </summary>
        public void ChangePanelVisibilityOnModuleChanged()
        {
            NavigationToViewEnum module = NavigationManager.Instance.GetCurrentModule();
            bool isFullWindow = module == NavigationToViewEnum.Login || module == NavigationToViewEnum.Onboarding;
            _eventAggregator.GetEvent<RightPanelVisibilityChanged>().Publish(!isFullWindow);
            _eventAggregator.GetEvent<LeftPanelVisibilityChanged>().Publish(!isFullWindow);
        }

        /// <summary>
        /// A tool that applies its work on leaving (crop, transform, erase) is awaited before the
        /// next view model gets the document.
        /// </summary>
        private async void OnNavigationToModule(NavigationToViewEnum module)
        {
            FrameworkElement view = GetView(module);
            if (view == null || view == _currentView)
            {
                return;
            }

            object left = _currentView?.DataContext;
            (left as INavigateAware)?.OnNavigateFrom();
            if (left is INavigateAwareAsync leftAsync)
            {
                await leftAsync.OnNavigateFromAsync();
            }

            SetCurrentView(view);
            (view.DataContext as INavigateAware)?.OnNavigateTo(_container.CurrentImageDocument);
            (view.DataContext as INavigateAwareAsync)?.OnNavigateTo(_container.CurrentImageDocument);
            ChangePanelVisibilityOnModuleChanged();
        }

        private void SetCurrentView(FrameworkElement view)
        {
            _currentView = view;
            CurrentViewChanged?.Invoke(view);
        }

        private FrameworkElement GetView(NavigationToViewEnum module)
        {
            if (!_views.TryGetValue(module, out FrameworkElement view))
            {
                view = CreateView(module);
                if (view != null)
                {
                    _views[module] = view;
                }
                else
                {
                    // 016's factory: the preview (022) and the other tools, kept or made anew by it.
                    view = NavigationFactory.Instance.GetImageModeView(module);
                }
            }

            return view;
        }

        /// <summary>
        /// The editing views show the image through one GL view, made with the first of them.
        /// </summary>
        private GLImageView GetImageView()
        {
            return _imageView ?? (_imageView = new GLImageView(_container.RenderManager) { DataContext = new GLImageViewModel(_container.RenderManager, _container.UIDispatcher) });
        }

        private FrameworkElement CreateView(NavigationToViewEnum module)
        {
            switch (module)
            {
                case NavigationToViewEnum.Gallery:
                    return new GalleryView(IOContainer.Instance.Resolve<GalleryViewModel>());
                case NavigationToViewEnum.Login:
                    return new TrialView(() => CheckActivationSuccess?.Invoke());
                case NavigationToViewEnum.Onboarding:
                    return new OnboardingMainView(IOContainer.Instance.Resolve<OnboardingMainViewModel>());
                case NavigationToViewEnum.Move:
                    return new HandView(GetImageView());
                case NavigationToViewEnum.SetOrientation:
                    return new SetOrientationView(GetImageView());
                case NavigationToViewEnum.Crop:
                    return new CropImageView();
                case NavigationToViewEnum.Transform:
                    return new TransformView();
                default:
                    return null;
            }
        }
    }
}
