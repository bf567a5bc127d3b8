/*
 * Lets callers switch the top toolbar into or out of an onboarding view.
 */
namespace Common.Infrastructure.Interfaces.ViewModels
{
    public interface ITopToolbarViewModel
    {
        void SetOnboardingView(bool isOnboardingView);
    }
}
