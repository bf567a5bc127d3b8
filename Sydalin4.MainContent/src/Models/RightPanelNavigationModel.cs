using System;
using System.Collections.Generic;
using System.Windows;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Sydalin4.MainContent.Models
{
    /// <summary>
    /// The right panel's page (Library, Develop, Info), switched by NavigationToModuleRightPanelEvent
    /// from the toolbar's buttons. Each page's view is built once by the factory the main content
    /// gives; a page with no view in this edition shows nothing.
    /// </summary>
    public class RightPanelNavigationModel : IRightPanelNavigationModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly Dictionary<NavigationToViewRightPanelEnum, FrameworkElement> _views = new Dictionary<NavigationToViewRightPanelEnum, FrameworkElement>();
        private NavigationToViewRightPanelEnum? _currentPage;

        public RightPanelNavigationModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _eventAggregator.GetEvent<NavigationToModuleRightPanelEvent>().Subscribe(OnNavigationToPage, ThreadOption.UIThread, true);
        }

        public event Action<object> CurrentViewChanged;

        public bool IsDevelopMode => _currentPage == NavigationToViewRightPanelEnum.Develop;

        /// <summary>
        /// Builds the view of a page; null for a page this edition has no view for.
        /// </summary>
        public Func<NavigationToViewRightPanelEnum, FrameworkElement> ViewFactory { get; set; }

        /// <summary>
        /// The Library page opens with the gallery.
        /// </summary>
        public void SetFirstView()
        {
            _eventAggregator.GetEvent<NavigationToModuleRightPanelEvent>().Publish(NavigationToViewRightPanelEnum.Library);
        }

        private void OnNavigationToPage(NavigationToViewRightPanelEnum page)
        {
            if (_currentPage == page)
            {
                return;
            }

            _currentPage = page;
            if (!_views.TryGetValue(page, out FrameworkElement view))
            {
                view = ViewFactory?.Invoke(page);
                _views[page] = view;
            }

            CurrentViewChanged?.Invoke(view);
        }
    }
}
