/*
 * Shows the standard About layout, with a view model whose close action closes this window, owned
 * by the main window.
 */
using System.Windows;
using Sydalin.About.ViewModels;

namespace Sydalin.About.Views
{
    internal partial class SydalinAboutWindow : Window
    {
        public SydalinAboutWindow()
        {
            InitializeComponent();

            var vm = new AboutWindowViewModel(Close);
            DataContext = vm;
            Owner = Application.Current.MainWindow;
        }
    }
}
