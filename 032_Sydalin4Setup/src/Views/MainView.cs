/*
 * The main installer window, draggable by its grid. It exposes ShowDialog through IMainView by
 * forwarding to the Window's own modal ShowDialog.
 */
namespace Sydalin4_Setup.Views
{
    using System.Windows;
    using System.Windows.Input;
    using Installer.Interfaces.Views;

    public partial class MainView : Window, IMainView
    {
        public MainView()
        {
            this.InitializeComponent();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        bool? IMainView.ShowDialog()
        {
            return this.ShowDialog();
        }
    }
}
