/*
 * Shows the model's copy progress on the progress screen. Each ProgressChanged of the model raises
 * PropertyChanged for Progress, so bindings read the new value straight from the model; no value
 * is stored here.
 */
namespace Installer.ViewModels
{
    using System.ComponentModel;
    using Installer.Models;

    /// <summary>
    /// The progress screen: the share of the copying done.
    /// </summary>
    public class ProgressViewModel : INotifyPropertyChanged
    {
        private readonly InstallerModel _installerModel;

        public ProgressViewModel(InstallerModel installerModel)
        {
            this._installerModel = installerModel;
            this._installerModel.ProgressChanged += (sender, e) =>
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Progress)));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public double Progress => this._installerModel.Progress;
    }
}
