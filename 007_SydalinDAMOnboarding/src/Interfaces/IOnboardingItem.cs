/*
 * Contract for one onboarding screen: its view plus enter and leave notifications.
 */
using System.Windows;

namespace Sydalin.DAM.Onboarding.Interfaces
{
    public interface IOnboardingItem
    {
        FrameworkElement View { get; }

        void NavigateTo(int currentItemIndex);

        void NavigateFrom(int nextItemIndex);
    }
}
