/*
 * A user control for the progress page whose constructor only loads its markup.
 */
namespace Sydalin4_Setup.Views
{
    using System.Windows.Controls;
    using Installer.Interfaces.Views;

    public partial class ProgressView : UserControl, IProgressView
    {
        public ProgressView()
        {
            this.InitializeComponent();
        }
    }
}
