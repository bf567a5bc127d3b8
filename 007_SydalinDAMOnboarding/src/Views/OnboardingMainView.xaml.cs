/*
 * Code-behind for the main onboarding view; its constructor only calls InitializeComponent to
 * build the content declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Sydalin.DAM.Onboarding.Models;
using Sydalin.DAM.Onboarding.ViewModels;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingMainView.xaml
    /// </summary>
    public partial class OnboardingMainView : UserControl
    {
        public OnboardingMainView()
        {
            InitializeComponent();
        }
    }
}
