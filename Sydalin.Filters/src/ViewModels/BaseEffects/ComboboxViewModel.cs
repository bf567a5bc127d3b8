/*
 * Binds an index-valued effect to a drop-down: the choice names are translated once, and the
 * selected index is read from and written to the effect model.
 */
using System;
using System.Collections.Generic;
using Common.Localizer.Helpers;
using Common.MVVM;
using Sydalin.Filters.Models.Effects;

namespace Sydalin.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// An effect of a filter that picks one of its named choices; the value is the choice's index.
    /// </summary>
    public class ComboboxViewModel : ObservableItem
    {
        private readonly ComboBoxModel _model;

        public ComboboxViewModel(ComboBoxModel model, List<string> items)
        {
            _model = model;
            // A null list gives an empty drop-down instead of a null Items.
            Items = items?.ConvertAll(TranslatorExtension.Translate) ?? new List<string>();
            _model.ValueChanged += () => RaisePropertyChanged(nameof(SelectedIndex));
            _model.IsEnabledChanged += isEnabled => RaisePropertyChanged(nameof(IsEnabled));
        }

        public string Caption => _model.Name;

        public List<string> Items { get; }

        public bool IsEnabled => _model.IsEnabled;

        public int SelectedIndex
        {
            // The effect stores a double, so it is rounded to an index, e.g. 1.6 gives 2.
            get => (int)Math.Round(_model.Value);
            set
            {
                // Ignores -1, which a WPF selector reports when nothing is selected, and the index
                // already held.
                if (value >= 0 && value != SelectedIndex)
                {
                    _model.UpdateValue(value);
                }
            }
        }
    }
}
