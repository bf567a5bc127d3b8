/*
 * Code-behind for the library page's view; the constructor only loads its XAML, and
 * OnboardingLibraryViewModel creates it and sets its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Sydalin.DAM.Onboarding.Models;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingLibraryView.xaml
    /// </summary>
    public partial class OnboardingLibraryView : UserControl
    {
        public OnboardingLibraryView()
        {
            InitializeComponent();
        }
    }
}
