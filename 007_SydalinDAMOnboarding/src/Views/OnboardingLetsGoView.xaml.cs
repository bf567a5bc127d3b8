/*
 * Code-behind for the final page's view; the constructor only loads its XAML, and
 * OnboardingLetsGoViewModel creates it and sets its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Sydalin.DAM.Onboarding.Models;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingLetsGoView.xaml
    /// </summary>
    public partial class OnboardingLetsGoView : UserControl
    {
        public OnboardingLetsGoView()
        {
            InitializeComponent();
        }
    }
}
