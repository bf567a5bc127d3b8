/*
 * A user control for the license page; its constructor only loads the markup.
 */
namespace Sydalin4_Setup.Views
{
    using System.Windows.Controls;
    using Installer.Interfaces.Views;

    public partial class LicenseView : UserControl, ILicenseView
    {
        public LicenseView()
        {
            this.InitializeComponent();
        }
    }
}
