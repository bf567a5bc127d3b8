using Common.MVVM;
using Prism.Commands;
using Sydalin.Filters.Models;

namespace Sydalin.Filters.ViewModels
{
    /// <summary>
    /// A filter of the panel as its view shows it: name, whether it is on, changed, and usable for
    /// the image, and the switch that turns it on and off.
    /// </summary>
    public abstract class BaseFilterViewModel : ObservableItem
    {
        private bool _isFilterApplicable = true;
        private DelegateCommand _isUseFilterCommand;
        private DelegateCommand _resetCommand;
        private DelegateCommand _deleteCommand;
        private DelegateCommand<object> _changeSelectCommand;

        public abstract FilterModel GetModel();

        public virtual bool IsFilterWrapped { get; set; }

        public string Name => GetModel().Name;

        public bool IsFilterChanged => GetModel().IsChanged;

        public bool IsFilterEnabled => GetModel().IsFilterEnabled;

        /// <summary>
        /// False while the image lacks what the filter works on (a sky, a face).
        /// </summary>
        public bool IsFilterApplicable
        {
            get => _isFilterApplicable;
            protected set
            {
                if (_isFilterApplicable != value)
                {
                    _isFilterApplicable = value;
                    RaisePropertyChanged();
                }
            }
        }

        public DelegateCommand IsUseFilterCommand =>
            _isUseFilterCommand ?? (_isUseFilterCommand = new DelegateCommand(UseFilterExecute, UseFilterCanExecute));

        public DelegateCommand ResetCommand => _resetCommand ?? (_resetCommand = new DelegateCommand(() => GetModel().Reset()));

        public DelegateCommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new DelegateCommand(() => GetModel().Delete()));

        /// <summary>
        /// The layout whose mask the filter's mask menu paints.
        /// </summary>
        public uint IdLayout => GetModel().GetDTO().ID;

        /// <summary>
        /// Run by the mask menu before a mask tool starts: the filter's mask becomes the one painted.
        /// </summary>
        public DelegateCommand<object> ChangeSelectCommand =>
            _changeSelectCommand ?? (_changeSelectCommand = new DelegateCommand<object>(_ => GetModel().PrepareModelForEditMask()));

        /// <summary>
        /// The filter's description or document changed: the view reads it again.
        /// </summary>
        public virtual void UpdateFilter()
        {
            IsFilterApplicable = GetModel().IsFilterApplicable;
            RaisePropertyChanged(nameof(Name));
            RaisePropertyChanged(nameof(IsFilterChanged));
            RaisePropertyChanged(nameof(IsFilterEnabled));
            RaisePropertyChanged(nameof(IdLayout));
            IsUseFilterCommand.RaiseCanExecuteChanged();
        }

        private void UseFilterExecute()
        {
            GetModel().SetFilterEnabled(!IsFilterEnabled);
            RaisePropertyChanged(nameof(IsFilterEnabled));
        }

        private bool UseFilterCanExecute()
        {
            return IsFilterApplicable && GetModel().CanEnableFilter;
        }
    }
}
