/*
 * Code-behind for the work-with-files view; its constructor only calls InitializeComponent to
 * build the content declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Sydalin.DAM.Onboarding.Models;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingWorkWithFilesView.xaml
    /// </summary>
    public partial class OnboardingWorkWithFilesView : UserControl
    {
        public OnboardingWorkWithFilesView()
        {
            InitializeComponent();
        }
    }
}
