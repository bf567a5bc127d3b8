using System.Windows.Threading;
using Common.App;
using Common.App.ViewModels;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.ViewModels;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.TopMenu.ViewModels;
using Sydalin4.MainContent.Models;
using Sydalin4.Onboarding.ViewModels;
using Sydalin4.RightPanel.Filters;
using Sydalin4.TopToolBar.ViewModels;
using Unity;
using Unity.Lifetime;

namespace Sydalin4
{
    /// <summary>
    /// The catalog program's container with the shell of this edition: the main window's menu,
    /// toolbar, shortcuts and navigation, each one instance that the main window and the onboarding
    /// share.
    /// </summary>
    public class InjectionModel : DAMInjectionModel
    {
        public InjectionModel(Dispatcher dispatcher, string applicationName, bool isPlugin, bool isProfilePerformance)
            : base(dispatcher, applicationName, isPlugin, isProfilePerformance)
        {
        }

        protected override void InitIOC(IUnityContainer container)
        {
            base.InitIOC(container);

            container.RegisterSingleton<ShortcutsViewModel>();
            container.RegisterFactory<IShortcutsViewModel>(c => c.Resolve<ShortcutsViewModel>());
            container.RegisterSingleton<TopMenuViewModel>();
            // The toolbar works on the catalog's container and its node manager, so it is built
            // once the catalog is open (by the main content) and then shared.
            container.RegisterFactory<ITopToolbarViewModel>(
                c => new TopToolbarViewModel(c.Resolve<DAMContainer>(), (NodeManager)c.Resolve<INodeManager>()),
                new ContainerControlledLifetimeManager());
            container.RegisterSingleton<INavigationModel, NavigationModel>();
            container.RegisterSingleton<IRightPanelNavigationModel, RightPanelNavigationModel>();
            container.RegisterType<OnboardingMainViewModel>();
            // The right panel's filter tabs (033).
            container.RegisterSingleton<IFiltersIdentifiersProvider, FiltersIdentifiersProvider>();
            container.RegisterSingleton<IFiltersDTOFactory, FiltersDTOFactory>();
        }
    }
}
