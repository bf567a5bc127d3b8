/*
 * Binds the licence screen to the shared installer model. The name and e-mail fields read and
 * write the model's values directly, and the two commands run the model's accept and decline
 * methods as they are.
 */
namespace Installer.ViewModels
{
    using System.Windows.Input;
    using Installer.Helpers;
    using Installer.Models;

    /// <summary>
    /// The licence screen: the user's name and e-mail, Accept or Decline.
    /// </summary>
    public class LicenseViewModel
    {
        private readonly InstallerModel _installerModel;

        public LicenseViewModel(InstallerModel installerModel)
        {
            this._installerModel = installerModel;
            this.AcceptCommand = new RelayCommand(installerModel.AcceptLicense);
            this.DeclineCommand = new RelayCommand(installerModel.DeclineLicense);
        }

        /// <summary>
        /// No change notification is raised here, so a name or e-mail the model sets elsewhere
        /// shows only when the screen reads the property again.
        /// </summary>
        public string Name
        {
            get => this._installerModel.UserName;
            set => this._installerModel.UserName = value;
        }

        public string Email
        {
            get => this._installerModel.Email;
            set => this._installerModel.Email = value;
        }

        public ICommand AcceptCommand { get; }

        public ICommand DeclineCommand { get; }
    }
}
