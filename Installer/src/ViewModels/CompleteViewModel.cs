namespace Installer.ViewModels
{
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Installer.Helpers;
    using Installer.Models;

    /// <summary>
    /// The last screen: the e-mail and the agreement after an install, the error after a failed
    /// one, or the notice that the program was removed.
    /// </summary>
    public class CompleteViewModel : INotifyPropertyChanged
    {
        private readonly InstallerModel _installerModel;

        public CompleteViewModel(InstallerModel installerModel)
        {
            this._installerModel = installerModel;
            this._installerModel.StepChanged += (sender, e) =>
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
            this.FinishCommand = new RelayCommand(() => Task.Run(installerModel.Finish));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Email
        {
            get => this._installerModel.Email;
            set => this._installerModel.Email = value;
        }

        public bool IsAgreement
        {
            get => this._installerModel.IsAgreement;
            set => this._installerModel.IsAgreement = value;
        }

        public bool IsError => this._installerModel.IsError;

        public bool IsUninstall => this._installerModel.IsUninstall;

        public ICommand FinishCommand { get; }
    }
}
