/*
 * Code-behind for the install window that sets a fresh InstallPluginViewModel as DataContext after
 * InitializeComponent and closes the window from its OnClick handler.
 */
using System.CodeDom.Compiler;
using System.Windows;
using Common.Plugin.ViewModels;

namespace Common.Plugin.Views
{
    public partial class InstallPluginView : Window
    {
        public InstallPluginView()
        {
            InitializeComponent();

            LoadDataContext();
        }

        private void LoadDataContext()
        {
            DataContext = new InstallPluginViewModel();
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
