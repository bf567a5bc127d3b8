/*
 * Code-behind for the folder selection page's view; the constructor only loads its XAML, and
 * OnboardingImagesViewModel creates it and binds it.
 */
using System.Windows;
using System.Windows.Controls;
using Sydalin.DAM.Onboarding.Models;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingImagesView.xaml
    /// </summary>
    public partial class OnboardingImagesView : UserControl
    {
        public OnboardingImagesView()
        {
            InitializeComponent();
        }
    }
}
