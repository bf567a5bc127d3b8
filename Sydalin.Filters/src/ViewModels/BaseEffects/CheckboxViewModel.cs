using Common.Infrastructure.Extensions;
using Common.MVVM;
using Sydalin.Filters.Models.Effects;

namespace Sydalin.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// An on/off effect of a filter as a check box; a click sets it on the document.
    /// </summary>
    public class CheckboxViewModel : ObservableItem
    {
        private readonly CheckBoxModel _model;

        public CheckboxViewModel(CheckBoxModel model)
        {
            _model = model;
            _model.ValueChanged += () => RaisePropertyChanged(nameof(IsChecked));
            _model.IsEnabledChanged += isEnabled => RaisePropertyChanged(nameof(IsEnabled));
        }

        public string Caption => _model.Name;

        public bool IsEnabled => _model.IsEnabled;

        public bool IsChecked
        {
            get => _model.Value.ToBool();
            set
            {
                if (value != IsChecked)
                {
                    _model.UpdateValue(value ? 1 : 0);
                }
            }
        }
    }
}
