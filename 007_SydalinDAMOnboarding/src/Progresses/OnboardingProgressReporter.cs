/*
 * Adapts the shared progress reporter to onboarding: each reported percentage goes to the main
 * view model, which forwards it to whatever progress callback a screen registered.
 */
using Sydalin.DAM.Onboarding.ViewModels;
using Common.Infrastructure.DataModels.Abstract;

namespace Sydalin.DAM.Onboarding.Progresses
{
    public class OnboardingProgressReporter : ProgressReporter
    {
        private readonly OnboardingMainViewModel _onboardingMainViewModel;

        public OnboardingProgressReporter(OnboardingMainViewModel onboardingMainViewModel)
        {
            _onboardingMainViewModel = onboardingMainViewModel;
        }

        protected override void ReportProgress(double progressPercentage)
        {
            // A null view model makes reporting a no-op.
            _onboardingMainViewModel?.SetLoadProgress(progressPercentage);
        }
    }
}
