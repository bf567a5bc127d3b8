/*
 * Drives the setup window from the installer model's current step. The view calls OnLoaded once,
 * which keeps the window and then either starts removal on a thread-pool task or shows the first
 * screen. After that, each StepChanged is sent to the UI dispatcher, and ShowStep swaps the
 * window's content for the screen resolved from the container for that step, or closes the window
 * on Exit.
 */
namespace Installer.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using Installer.Enums;
    using Installer.Helpers;
    using Installer.Interfaces.Views;
    using Installer.Models;

    /// <summary>
    /// Puts the screen of the current step into the setup's window and closes it at the end.
    /// </summary>
    public class MainViewModel
    {
        private readonly InstallerModel _installerModel;
        /// <summary>
        /// Set only in OnLoaded, and ShowStep needs it, so the window must be loaded before the
        /// model first changes step.
        /// </summary>
        private IMainView _mainView;

        public MainViewModel(InstallerModel installerModel)
        {
            this._installerModel = installerModel;
            this._installerModel.StepChanged += this.OnStepChanged;
        }

        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            this._mainView = (IMainView)sender;
            // In removal mode no screen is shown at load, and the content changes only when the
            // model raises StepChanged.
            if (this._installerModel.IsUninstall)
            {
                Task.Run(() => this._installerModel.Uninstall());
                return;
            }

            this.ShowStep();
        }

        private void OnStepChanged(object sender, EventArgs e)
        {
            // The steps of the copying change on a worker thread.
            Application.Current.Dispatcher.Invoke(this.ShowStep);
        }

        private void ShowStep()
        {
            // A step not listed here leaves the current content in place.
            switch (this._installerModel.Step)
            {
                case InstallerStepEnum.License:
                    this._mainView.Content = IoCContainer.Resolve<ILicenseView>();
                    break;
                case InstallerStepEnum.Select:
                    this._mainView.Content = IoCContainer.Resolve<ISelectView>();
                    break;
                case InstallerStepEnum.Progress:
                    this._mainView.Content = IoCContainer.Resolve<IProgressView>();
                    break;
                case InstallerStepEnum.Complete:
                    this._mainView.Content = IoCContainer.Resolve<ICompleteView>();
                    break;
                case InstallerStepEnum.Exit:
                    this._mainView.Close();
                    break;
            }
        }
    }
}
