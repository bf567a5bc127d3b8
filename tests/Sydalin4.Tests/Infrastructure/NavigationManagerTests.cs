/*
 * Tests that the shared NavigationManager publishes only Login navigations until UnLockByLicense
 * is called, and that going back to Login locks it again.
 */
using System.Collections.Generic;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Xunit;

namespace Sydalin4.Tests.Infrastructure
{
    public class NavigationManagerTests
    {
        [Fact]
        public void OnlyLoginIsReachedUntilTheLicenceUnlocksNavigation()
        {
            var published = new List<NavigationToViewEnum>();
            // The true argument keeps a strong reference to the handler, so the list keeps filling
            // without any other reference to it.
            EventContainer.EventInstance.EventAggregator.GetEvent<NavigationToModuleEvent>()
                .Subscribe(published.Add, true);
            var navigation = NavigationManager.Instance;

            navigation.NavigateToModule(NavigationToViewEnum.Login);
            navigation.NavigateToModule(NavigationToViewEnum.Gallery);
            // The Gallery request before the unlock publishes nothing, so only Login is recorded.
            Assert.Equal(new List<NavigationToViewEnum> { NavigationToViewEnum.Login }, published);

            navigation.UnLockByLicense();
            navigation.NavigateToModule(NavigationToViewEnum.Gallery);
            Assert.Equal(NavigationToViewEnum.Gallery, navigation.GetCurrentModule());

            // Going back to Login locks again.
            navigation.NavigateToModule(NavigationToViewEnum.Login);
            navigation.NavigateToModule(NavigationToViewEnum.Gallery);
            // Three events: Login, Gallery after the unlock, and Login again; the last Gallery
            // request is dropped because Login relocked.
            Assert.Equal(new List<NavigationToViewEnum> { NavigationToViewEnum.Login, NavigationToViewEnum.Gallery, NavigationToViewEnum.Login }, published);
        }
    }
}
