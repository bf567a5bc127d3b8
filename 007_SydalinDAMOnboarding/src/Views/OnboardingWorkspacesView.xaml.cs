/*
 * Code-behind for the workspaces view; its constructor only calls InitializeComponent to build the
 * content declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Sydalin.DAM.Onboarding.Models;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingWorkspacesView.xaml
    /// </summary>
    public partial class OnboardingWorkspacesView : UserControl
    {
        public OnboardingWorkspacesView()
        {
            InitializeComponent();
        }
    }
}
