using System;
using System.ComponentModel;
using Common.MVVM;

namespace Common.Core.Filters
{
    /// <summary>
    /// A control of a filter that can be used only while a condition holds (a texture filter's
    /// sliders need a texture); the condition is read again when its source reports a change.
    /// </summary>
    public class ConditionalEnabledItemWrapper : ObservableItem
    {
        private readonly Func<bool> _condition;

        public ConditionalEnabledItemWrapper(ObservableItem item, Func<bool> condition)
        {
            Item = item;
            _condition = condition;
        }

        public ObservableItem Item { get; }

        public bool IsEnabled => _condition();

        public void OnTargetPropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(IsEnabled));
        }
    }
}
