using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Common.MVVM
{
    /// <summary>
    /// Base of the view models and bindable models: raises PropertyChanged for a property.
    /// </summary>
    public abstract class ObservableItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
