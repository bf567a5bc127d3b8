using System;
using Common.Filters.Interfaces;
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Sydalin.Filters.Models;

namespace Sydalin.Filters.ViewModels.Filters
{
    /// <summary>
    /// Turns one colour of the two-colour toning filter on or off; the filter's view model writes
    /// the history step.
    /// </summary>
    public class BiColorToningCheckboxViewModel : ObservableItem
    {
        private readonly EffectModel _effect;

        public event Action<IValueEffectModel<double>> WriteToHistory;

        public BiColorToningCheckboxViewModel(EffectModel effect)
        {
            _effect = effect;
            _effect.ValueChanged += () => RaisePropertyChanged(nameof(IsChecked));
        }

        public bool IsChecked
        {
            get => _effect.Value.ToBool();
            set
            {
                if (value == IsChecked)
                {
                    return;
                }

                _effect.UpdateValue(value ? 1 : 0, false);
                WriteToHistory?.Invoke(_effect);
            }
        }
    }
}
