/*
 * A window for custom message boxes. The user can drag it by pressing the left mouse button, which
 * calls DragMove.
 */
namespace Sydalin4_Setup.Views
{
    using System.Windows;
    using System.Windows.Input;
    using Installer.Interfaces.Views;

    public partial class CustomMessageBoxView : Window, ICustomMessageBoxView
    {
        public CustomMessageBoxView()
        {
            this.InitializeComponent();
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
