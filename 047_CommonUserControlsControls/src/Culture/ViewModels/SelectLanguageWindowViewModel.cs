/*
 * Backs the language window. The culture list is copied once when the model is made, and the
 * selection starts at the current culture. OK saves a non-null selection through Translator and
 * closes the window, while Cancel only closes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Common.Localizer;
using Common.MVVM;
using Prism.Commands;

namespace Common.UserControls.Controls.Culture.ViewModels
{
    /// <summary>
    /// The language choice: lists the languages that have translations, keeps the chosen one for
    /// the next start and closes the window.
    /// </summary>
    public class SelectLanguageWindowViewModel : ObservableItem
    {
        /// <summary>
        /// Closes the window. It is supplied by the caller and invoked by both commands, so it must
        /// not be null.
        /// </summary>
        private readonly Action _close;
        private CultureInfo _selectedCulture;

        public SelectLanguageWindowViewModel(Action close)
        {
            _close = close;
            Cultures = Translator.Instance.GetCultureInfos().ToList();
            _selectedCulture = Translator.Instance.GetCurrentCulture();
            OkCommand = new DelegateCommand(Ok);
            CancelCommand = new DelegateCommand(() => _close());
        }

        public IReadOnlyList<CultureInfo> Cultures { get; }

        public CultureInfo SelectedCulture
        {
            get => _selectedCulture;
            set
            {
                _selectedCulture = value;
                RaisePropertyChanged();
            }
        }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        private void Ok()
        {
            // With no selection nothing is saved, but the window still closes.
            if (_selectedCulture != null)
            {
                Translator.Instance.SaveCulture(_selectedCulture);
            }

            _close();
        }
    }
}
