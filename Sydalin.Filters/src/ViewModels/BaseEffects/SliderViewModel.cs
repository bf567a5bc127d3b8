/*
 * Binds an effect's slider to the view through commands. Dragging calls
 * PreviewValueChangedCommand, which only previews. ChangeValueCommand and SetDefaultValueCommand
 * write through UpdateValue only when the value differs. SetValueUICommand and
 * SetValueModelCommand convert between the effect's value and its display scale. Effect events
 * become property-change notifications, so bound properties are re-read.
 */
using System.Windows.Media;
using Common.Filters.Interfaces;
using Common.MVVM;
using Prism.Commands;

namespace Sydalin.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// A slider of a filter (an EffectSlider): dragging previews the value on the image, letting
    /// go or typing a number sets it on the document, a double click brings back the default.
    /// </summary>
    public class SliderViewModel : ObservableItem
    {
        private readonly ISliderEffectModel _effect;
        private DelegateCommand<double?> _previewValueChangedCommand;
        private DelegateCommand<double?> _changeValueCommand;
        private DelegateCommand<double?> _setDefaultValueCommand;
        private DelegateCommand<double?> _setValueUICommand;
        private DelegateCommand<double?> _setValueModelCommand;

        public SliderViewModel(ISliderEffectModel effect)
        {
            _effect = effect;
            _effect.ValueChanged += OnValueChanged;
            _effect.ValueUIChanged += () => RaisePropertyChanged(nameof(ValueUI));
            _effect.ValueModelChanged += () => RaisePropertyChanged(nameof(ValueModel));
            _effect.IsEnabledChanged += isEnabled => RaisePropertyChanged(nameof(IsEnabled));
        }

        public string Caption => _effect.Name;

        public double Value => _effect.Value;

        public double Default => _effect.DefaultValue;

        public double MinValue => _effect.MinValue;

        public double MaxValue => _effect.MaxValue;

        public double ValueUI => _effect.ValueUI;

        public double ValueModel => _effect.ValueModel;

        public string ValueFormatString => _effect.ValueFormatString;

        public Brush SliderBackground => _effect.SliderBackground;

        public bool IsEnabled => _effect.IsEnabled;

        public bool IsValueChanged => _effect.IsValueChanged;

        /// <summary>
        /// A null argument falls back to the current value, as in ChangeValueCommand and
        /// SetValueUICommand.
        /// </summary>
        public DelegateCommand<double?> PreviewValueChangedCommand =>
            _previewValueChangedCommand ?? (_previewValueChangedCommand = new DelegateCommand<double?>(value => _effect.PreviewUpdateValue(value ?? Value)));

        public DelegateCommand<double?> ChangeValueCommand =>
            _changeValueCommand ?? (_changeValueCommand = new DelegateCommand<double?>(value => ChangeValue(value ?? Value)));

        /// <summary>
        /// The argument is ignored; the default comes from the effect, e.g. 1 for opacity.
        /// </summary>
        public DelegateCommand<double?> SetDefaultValueCommand =>
            _setDefaultValueCommand ?? (_setDefaultValueCommand = new DelegateCommand<double?>(value => ChangeValue(Default)));

        public DelegateCommand<double?> SetValueUICommand =>
            _setValueUICommand ?? (_setValueUICommand = new DelegateCommand<double?>(value => _effect.SetValueUI(value ?? Value)));

        /// <summary>
        /// Here a null falls back to ValueUI, the display number being converted back; with
        /// OpacityModel, 35 gives ValueModel 0.35.
        /// </summary>
        public DelegateCommand<double?> SetValueModelCommand =>
            _setValueModelCommand ?? (_setValueModelCommand = new DelegateCommand<double?>(value => _effect.SetValueModel(value ?? ValueUI)));

        /// <summary>
        /// Sets the value on the document unless it already holds it.
        /// </summary>
        protected void ChangeValue(double value)
        {
            // Exact comparison: letting go where the drag began leaves the document, and any
            // history entry UpdateValue would make, untouched.
            if (value != _effect.Value)
            {
                _effect.UpdateValue(value);
            }
        }

        private void OnValueChanged()
        {
            // Both properties derive from the effect's value, so both are raised.
            RaisePropertyChanged(nameof(Value));
            RaisePropertyChanged(nameof(IsValueChanged));
        }
    }
}
