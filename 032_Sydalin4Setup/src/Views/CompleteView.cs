/*
 * A user control for the final page that, once loaded, moves keyboard focus to the email text box
 * if it exists.
 */
namespace Sydalin4_Setup.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using Installer.Interfaces.Views;

    public partial class CompleteView : UserControl, ICompleteView
    {
        public CompleteView()
        {
            this.InitializeComponent();
        }

        private void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            this.emailTb?.Focus();
        }
    }
}
