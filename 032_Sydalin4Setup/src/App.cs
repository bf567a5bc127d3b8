/*
 * On startup, fills the shared IoC container with the registrations built by IoCModel, then hands
 * control to the base installer's OnAppStartup. It also supplies the fixed mutex name the base
 * class asks for.
 */
namespace Sydalin4_Setup
{
    using Sydalin4_Setup.Models;
    using System.Windows;
    using Installer;
    using Installer.Helpers;

    public partial class App : AppInstaller
    {
        private const string MutexName = @"{9518694D-9418-4EE2-8E03-5B221ABE9641}";

        private void OnStartup(object sender, StartupEventArgs e)
        {
            IoCContainer.Init(IoCModel.GetIoCContainer());
            this.OnAppStartup();
        }

        protected override string GetAppMutexName()
        {
            return MutexName;
        }
    }
}
