/*
 * Runs a modal dialog that names and saves a new user preset for an image document. ShowWindow
 * stores the document and presets service, then Reinit resets the dialog state, builds a fresh
 * window bound to this view model and waits in ShowDialog until it closes. The save command is
 * enabled only for a non-blank name. On save, a name the service already knows sets the validation
 * flag and keeps the window open; any other name is sent with the DCP choice to the shared
 * CreatePreset command, and the window closes. The commands read the window and service fields, so
 * ShowWindow must run first.
 */
using System.Windows;
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators;
using Sydalin.CreateNewUserPresetDialog.Views;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;

namespace Sydalin.CreateNewUserPresetDialog.ViewModels
{
    public class CreateNewUserPresetViewModel : ObservableItem
    {

        private IImageDocument _document;
        private IPresetsService _presetsService;
        private CreateNewUserPresetWindow _newPresetWindow;
        private string _namePreset;
        private bool _isSaveDcpToPresetVisible;
        private bool _isSaveDcpToPreset;
        private bool _isRaiseValidationError;

        /// <summary>
        /// The empty name that each opening and each close start from, so the save command starts
        /// out disabled.
        /// </summary>
        private static string DefaultNamePreset
        {
            get { return string.Empty; }
        }

        #region Public Commands

        private DelegateCommand _createNewPresetCommand;
        public DelegateCommand CreateNewPresetCommand
        {
            get
            {
                // The command is built on first read, which is why the NamePreset setter reaches
                // it through a null-conditional call.
                return _createNewPresetCommand ?? (_createNewPresetCommand =
                    new DelegateCommand(SaveNewUserPreset, CanSaveNewUserPreset));
            }
        }

        private DelegateCommand _updateNamePreset;
        public DelegateCommand UpdateNamePresetCommand
        {
            // Only re-queries whether save is enabled; it reads _createNewPresetCommand directly.
            get { return _updateNamePreset ?? (_updateNamePreset = new DelegateCommand(UpdateNamePreset)); }
        }

        private DelegateCommand _closeCreateNewPresetWindowCommand;
        public DelegateCommand CloseCreateNewPresetWindowCommand
        {
            get
            {
                return _closeCreateNewPresetWindowCommand ?? (_closeCreateNewPresetWindowCommand =
                    new DelegateCommand(HideCreateNewPresetWindow));
            }
        }

        #endregion

        public string WindowCaption
        {
            get { return "Save New Sydalin Look".Translate(); }
        }

        public string NameCaption
        {
            get { return "Sydalin Look Name:".Translate(); }
        }

        public string ErrorMessage
        {
            get { return "This name is already taken".Translate(); }
        }

        #region View models

        public string NamePreset
        {
            get { return _namePreset; }
            set
            {
                if (_namePreset != value)
                {
                    _namePreset = value;

                    RaisePropertyChanged(nameof(NamePreset));
                    // The OK button follows the name as it is typed.
                    _createNewPresetCommand?.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Bound to the visibility of the DCP option and recomputed on every opening from the
        /// document's current filters.
        /// </summary>
        public bool IsSaveDcpToPresetVisible
        {
            get { return _isSaveDcpToPresetVisible; }
            set
            {
                if (_isSaveDcpToPresetVisible != value)
                {
                    _isSaveDcpToPresetVisible = value;

                    RaisePropertyChanged(nameof(IsSaveDcpToPresetVisible));
                }
            }
        }

        public bool IsSaveDcpToPreset
        {
            get { return _isSaveDcpToPreset; }
            set
            {
                if (_isSaveDcpToPreset != value)
                {
                    _isSaveDcpToPreset = value;

                    RaisePropertyChanged(nameof(IsSaveDcpToPreset));
                }
            }
        }

        /// <summary>
        /// True after a save attempt with a name that is already taken; cleared at the start of
        /// each attempt.
        /// </summary>
        public bool IsRaiseValidationError
        {
            get { return _isRaiseValidationError; }
            set
            {
                if (_isRaiseValidationError != value)
                {
                    _isRaiseValidationError = value;

                    RaisePropertyChanged(nameof(IsRaiseValidationError));
                }
            }
        }

        #endregion View models

        public void ShowWindow(IImageDocument document, IPresetsService service)
        {
            _document = document.OrThrowIfNull(nameof(document));
            _presetsService = service.OrThrowIfNull(nameof(service));

            Reinit();
        }

        private void Reinit()
        {
            // Reinit reads both stored fields here.
            IsSaveDcpToPresetVisible = _presetsService.IsDcpPresentInCurrentFilters(_document);
            // The option is checked again on every opening, even when hidden, so the save passes
            // true unless the user unchecks it.
            IsSaveDcpToPreset = true;

            RaisePropertyChanged(nameof(NameCaption));
            RaisePropertyChanged(nameof(WindowCaption));

            NamePreset = DefaultNamePreset;

            // A new window is built on each call because a WPF window that has been closed cannot
            // be shown again.
            _newPresetWindow = new CreateNewUserPresetWindow()
            {
                DataContext = this,
            };

            _newPresetWindow.SetFocusToTextBox();
            // ShowDialog is modal, so ShowWindow returns only after the window closes.
            _newPresetWindow.ShowCreateDialog();
        }

        private void UpdateNamePreset()
        {
            _createNewPresetCommand.RaiseCanExecuteChanged();
        }

        private void HideCreateNewPresetWindow()
        {
            _newPresetWindow.Close();
            // Clears the name after both cancel and save, so the next opening starts empty.
            NamePreset = DefaultNamePreset;
        }

        private void SaveNewUserPreset()
        {
            // Clears any earlier error first, so retrying with a corrected name hides it.
            IsRaiseValidationError = false;

            // For example, typing a name the service already has sets the flag and returns,
            // leaving the window open and creating nothing.
            if (IsPresetExist(NamePreset))
            {
                IsRaiseValidationError = true;
                return;
            }

            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>()
                .PresetsCommands.CreatePreset.Execute((NamePreset, IsSaveDcpToPreset));

            HideCreateNewPresetWindow();
        }

        private bool IsPresetExist(string presetName)
        { 
            return _presetsService.IsUserPresetExist(presetName);
        }

        /// <summary>
        /// This is the CanExecute check for the OK button. Empty or whitespace-only names are
        /// rejected. WPF re-queries it only when RaiseCanExecuteChanged is called, which the
        /// NamePreset setter does.
        /// </summary>
        private bool CanSaveNewUserPreset()
        {
            return !string.IsNullOrWhiteSpace(NamePreset);
        }
    }
}
