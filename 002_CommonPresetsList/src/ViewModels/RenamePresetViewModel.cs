/*
 * Backs the rename-preset dialog. The window binds Name, and RenameCommand is enabled only while
 * Name is not blank. Running it asks the presets service whether a user preset with that name
 * exists. If one does, the error flag is set and the window stays open. Otherwise the window
 * closes with DialogResult true. CloseCommand closes it with DialogResult false. Each command
 * receives its window as the parameter.
 */
using System.Windows;

using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;

using Prism.Commands;

using Unity;

namespace Common.PresetsList.ViewModels {
    public class RenamePresetViewModel : ObservableItem {
        private readonly IPresetsService _presetsService;

        private string _name;
        private bool _isRaiseValidationError;

        private DelegateCommand<Window> _renameCommand;

        private DelegateCommand<Window> _closeCommand;

        [InjectionConstructor]
        public RenamePresetViewModel(IPresetsService presetsService) {
            _presetsService = presetsService.OrThrowIfNull(nameof(presetsService));
        }

        public string ErrorMessage => "This name is already taken".Translate();

        public string RenamePreset => ApplicationHelper.Instance.IsAurora
            ? "Rename Aurora HDR Look".Translate()
            : "Rename Sydalin Look".Translate();

        public string NewPresetName => ApplicationHelper.Instance.IsAurora
            ? "New Aurora HDR Look Name:".Translate()
            : "New Sydalin Look Name:".Translate();

        public string Name {
            get => _name;
            set {
                if (_name != value) {
                    _name = value;
                    RaisePropertyChanged(nameof(Name));
                    // Makes the rename button re-check RenameCommandCanExecute as the text
                    // changes.
                    RenameCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsRaiseValidationError {
            get => _isRaiseValidationError;
            set {
                if (_isRaiseValidationError != value) {
                    _isRaiseValidationError = value;
                    RaisePropertyChanged(nameof(IsRaiseValidationError));
                }
            }
        }

        /// <summary>
        /// Created lazily on first access so the same command instance is reused.
        /// </summary>
        public DelegateCommand<Window> RenameCommand => _renameCommand ?? (_renameCommand = new DelegateCommand<Window>(RenameCommandExecute, RenameCommandCanExecute));

        public DelegateCommand<Window> CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand<Window>(CloseCommandExecute));

        private void CloseCommandExecute(Window parentView) {
            CloseView(parentView);
        }

        private void RenameCommandExecute(Window parentView) {
            // Resetting first means a repeated failed attempt raises PropertyChanged again, so the
            // error display re-triggers.
            IsRaiseValidationError = false;
            // Checks the name exactly as typed, with no trimming.
            if (IsPresetExist(Name)) {
                IsRaiseValidationError = true;
                return;
            }
            CloseView(parentView, true);
        }

        private bool RenameCommandCanExecute(Window parentView) {
            return !string.IsNullOrWhiteSpace(Name);
        }

        /// <summary>
        /// A null window is ignored; DialogResult is set before Close so the caller of ShowDialog
        /// reads success or cancel.
        /// </summary>
        private void CloseView(Window view, bool isSucces = false) {
            if (view == null)
                return;
            view.DialogResult = isSucces;
            view.Close();
        }

        private bool IsPresetExist(string name) {
            return _presetsService.IsUserPresetExist(name);
        }
    }
}
