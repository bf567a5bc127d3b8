/*
 * Binds the About window to a view model whose close action closes it, owned by the main window.
 */
using System.Windows;
using Sydalin.DAM.About.ViewModels;

namespace Sydalin.DAM.About.Views;

public partial class AboutSydalinWindow
{
    public AboutSydalinWindow()
    {
        InitializeComponent();
        DataContext = new AboutWindowViewModel(Close);
        Owner = Application.Current.MainWindow;
    }
}
