/*
 * Hosts the onboarding screen and uses the injected OnboardingMainViewModel as its data context
 * for bindings.
 */
using System.Windows.Controls;
using Sydalin4.Onboarding.ViewModels;

namespace Sydalin4.Onboarding.Views
{
    public partial class OnboardingMainView : UserControl
    {
        public OnboardingMainView(OnboardingMainViewModel onboardingMainViewModel)
        {
            InitializeComponent();
            DataContext = onboardingMainViewModel;
        }
    }
}
