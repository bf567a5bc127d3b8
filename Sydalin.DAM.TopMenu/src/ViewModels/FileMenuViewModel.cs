/*
 * Wraps the shared mediator commands as menu commands. Open Images, Add Folder and Preferences can
 * run only when their mediator command allows it and the menu's own flag is set, while Exit
 * ignores that flag. The mediator container is fetched once in the constructor, and every command
 * closes over it. SetEnabled stores the flag and then re-raises CanExecuteChanged so that bound
 * items query their state again.
 */
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Prism.Commands;
using Sydalin.DAM.Core.Mediators;

namespace Sydalin.DAM.TopMenu.ViewModels
{
    /// <summary>
    /// The catalog's File menu: open images for a quick edit, add a folder, preferences, exit. The
    /// items run the shared command mediators; the menu's own switch (SetEnabled) comes on top.
    /// </summary>
    public class FileMenuViewModel : ObservableItem
    {
        /// <summary>
        /// Starts true, so the items follow only their mediators until SetEnabled(false) is called.
        /// </summary>
        private bool _isEnabled = true;

        public FileMenuViewModel()
        {
            DAMCommands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            OpenImagesCommand = new DelegateCommand(() => DAMCommands.DamFilesCommands.OpenImages.Execute(), () => CanExecute(DAMCommands.DamFilesCommands.OpenImages.CanExecute()));
            AddFolderCommand = new DelegateCommand(() => DAMCommands.NodeCommands.AddRefFolder.Execute(null), () => CanExecute(DAMCommands.NodeCommands.AddRefFolder.CanExecute()));
            ShowPreferencesCommand = new DelegateCommand(() => DAMCommands.DamFilesCommands.ShowPreferences.Execute(), () => CanExecute(DAMCommands.DamFilesCommands.ShowPreferences.CanExecute()));
            // Exit stays available whatever the menu's state.
            ExitCommand = new DelegateCommand(() => DAMCommands.FilesCommands.Close.Execute());
        }

        public DelegateCommand OpenImagesCommand { get; }

        public DelegateCommand AddFolderCommand { get; }

        public DelegateCommand ShowPreferencesCommand { get; }

        public DelegateCommand ExitCommand { get; }

        protected IDAMCommandMediatorContainer DAMCommands { get; }

        public void SetEnabled(bool isEnabled)
        {
            _isEnabled = isEnabled;
            // Without this, bound items keep their previous enabled state until something else
            // makes them query again.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// With the menu disabled, CanExecute(true) gives false; with it enabled, the mediator's
        /// answer passes through unchanged.
        /// </summary>
        protected bool CanExecute(bool canCommandExecute) => _isEnabled && canCommandExecute;

        /// <summary>
        /// Virtual so that a subclass can raise its own commands too; Exit has no CanExecute
        /// condition, so it is left out.
        /// </summary>
        protected virtual void RaiseCanExecuteChanged()
        {
            OpenImagesCommand.RaiseCanExecuteChanged();
            AddFolderCommand.RaiseCanExecuteChanged();
            ShowPreferencesCommand.RaiseCanExecuteChanged();
        }
    }
}
