/*
 * Binds the folder screen to the installer model. The path is always read from the model, and a
 * change notification is raised on each step change and after a new folder is picked.
 * ChangeLocation opens a folder dialog that starts at the current path. InstallCommand runs the
 * model's Install on a thread-pool task, so the command returns at once.
 */
namespace Installer.ViewModels
{
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using System.Windows.Input;
    using Installer.Helpers;
    using Installer.Localizer;
    using Installer.Models;

    /// <summary>
    /// The folder screen: the install folder, a change of location, and the start of the install.
    /// </summary>
    public class SelectViewModel : INotifyPropertyChanged
    {
        private readonly InstallerModel _installerModel;

        public SelectViewModel(InstallerModel installerModel)
        {
            this._installerModel = installerModel;
            // The path is re-read on every step change because the model can set it without going
            // through this view model.
            this._installerModel.StepChanged += (sender, e) => this.OnPropertyChanged(nameof(this.InstallFolderPath));
            this.ChangeLocationCommand = new RelayCommand(this.ChangeLocation);
            this.InstallCommand = new RelayCommand(() => Task.Run(installerModel.Install));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string InstallFolderPath => this._installerModel.InstallFolderPath;

        public ICommand ChangeLocationCommand { get; }

        public ICommand InstallCommand { get; }

        private void ChangeLocation()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = Translator.Instance.Translate("SelectFolder");
                dialog.SelectedPath = this.InstallFolderPath;
                // Cancel or closing the dialog keeps the old path; only OK writes the chosen
                // folder to the model and raises the notification.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this._installerModel.InstallFolderPath = dialog.SelectedPath;
                    this.OnPropertyChanged(nameof(this.InstallFolderPath));
                }
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
