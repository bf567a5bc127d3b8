/*
 * Code-behind for the looks page's view; the constructor only loads its XAML, and
 * OnboardingLooksViewModel creates it and sets its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Sydalin.DAM.Onboarding.Models;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingLooksView.xaml
    /// </summary>
    public partial class OnboardingLooksView : UserControl
    {
        public OnboardingLooksView()
        {
            InitializeComponent();
        }
    }
}
