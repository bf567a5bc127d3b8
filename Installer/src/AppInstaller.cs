namespace Installer
{
    using System.Threading;
    using System.Windows;
    using Installer.Helpers;
    using Installer.Interfaces.Views;

    /// <summary>
    /// Base of the setup program's application: one running copy at a time, whose main window is
    /// shown as a dialog; the program ends when that window closes.
    /// </summary>
    public abstract class AppInstaller : Application
    {
        private Mutex _mutex;

        protected abstract string GetAppMutexName();

        /// <summary>
        /// Runs after the program has set up the container.
        /// </summary>
        protected void OnAppStartup()
        {
            this._mutex = new Mutex(true, this.GetAppMutexName(), out bool createdNew);
            if (!createdNew)
            {
                // Another copy of the setup is already running.
                this.Shutdown();
                return;
            }

            IoCContainer.Resolve<IMainView>().ShowDialog();
            this._mutex.ReleaseMutex();
            this.Shutdown();
        }
    }
}
