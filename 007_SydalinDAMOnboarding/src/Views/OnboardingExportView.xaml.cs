/*
 * Code-behind for the export page's view; the constructor only loads its XAML, and
 * OnboardingExportViewModel creates it and sets its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Sydalin.DAM.Onboarding.Models;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingExportView.xaml
    /// </summary>
    public partial class OnboardingExportView : UserControl
    {
        public OnboardingExportView()
        {
            InitializeComponent();
        }
    }
}
