/*
 * Exposes progress state as bindable properties. It creates its own ProgressIndicatorModel and
 * handles that model's four events. A new ProgressInfo sets the mode flags and chooses among the
 * canceling, percent and item-count displays. Later percent or count events update only the
 * numbers and the Progress text. The cancel command switches to the canceling state first and then
 * asks the model to cancel the current info. The Progress text is either "N%" or the translated
 * "{0} of {1}" format.
 */
using Common.Infrastructure.DataModels;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.ProgressIndicator.Models;
using Prism.Commands;
using System;

namespace Common.ProgressIndicator.ViewModels
{
    class ProgressIndicatorViewModel : ObservableItem
    {
        /// <summary>
        /// IsVisible, IsIndeterminate, IsProgressPercent and IsCancelPossible raise PropertyChanged
        /// on every set. The string and int properties raise it only when the value actually
        /// changes.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        public bool IsIndeterminate
        {
            get { return _isIndeterminate; }
            set
            {
                _isIndeterminate = value;
                RaisePropertyChanged(nameof(IsIndeterminate));
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    RaisePropertyChanged(nameof(Message));
                }
            }
        }

        public string Progress
        {
            get { return _progress; }
            set
            {
                if (_progress != value)
                {
                    _progress = value;
                    RaisePropertyChanged(nameof(Progress));
                }
            }
        }

        public int ProgressCurrent
        {
            get { return _progressCurrent; }
            set
            {
                if (_progressCurrent != value)
                {
                    _progressCurrent = value;
                    RaisePropertyChanged(nameof(ProgressCurrent));
                }
            }
        }

        public int ProgressTotal
        {
            get { return _progressTotal; }
            set
            {
                if (_progressTotal != value)
                {
                    _progressTotal = value;
                    RaisePropertyChanged(nameof(ProgressTotal));
                }
            }
        }

        public bool IsProgressPercent
        {
            get { return _isProgressPercent; }
            set
            {
                _isProgressPercent = value;
                RaisePropertyChanged(nameof(IsProgressPercent));
            }
        }

        public bool IsCancelPossible
        {
            get { return _isCancelPossible; }
            set
            {
                _isCancelPossible = value;
                RaisePropertyChanged(nameof(IsCancelPossible));
            }
        }

        /// <summary>
        /// Created lazily on first access and then reused, so bindings always see the same command
        /// instance.
        /// </summary>
        public DelegateCommand CancelOperationCommand => _cancelOperationCommand ?? (_cancelOperationCommand = new DelegateCommand(CancelOperationCommandExecute));

        private ProgressIndicatorModel _model;

        private bool _isVisible;
        private bool _isIndeterminate;
        private string _message;
        private string _progress;
        private int _progressCurrent;
        private int _progressTotal;
        private bool _isProgressPercent;
        private bool _isCancelPossible;

        private DelegateCommand _cancelOperationCommand;

        public ProgressIndicatorViewModel()
        {
            Init();
        }

        private void Init()
        {
            _model = new ProgressIndicatorModel();
            _model.IsVisibleChanged += OnIsVisibleChanged;
            _model.ProgressChanged += OnProgressChanged;
            _model.CurrentProgressPercentChanged += OnProgressPercentChanged;
            _model.TotalProgressChanged += OnTotalProgressChahnged;
        }

        /// <summary>
        /// The argument is the processed-item count, not a new total. ProgressTotal keeps the value
        /// set from the ProgressInfo.
        /// </summary>
        private void OnTotalProgressChahnged(int processedItems)
        {
            UpdateTotalUI(processedItems);
        }

        private void CancelOperationCommandExecute()
        {
            // The UI changes before the request is sent, so the cancel button is disabled and the
            // indeterminate state is shown at once, without waiting for the info to react.
            SetCancelingUIState();
            _model.RequestCancelOperation();
        }

        private void OnProgressChanged(ProgressInfo progressInfo)
        {
            IsIndeterminate = progressInfo.IsIndeterminate;
            IsCancelPossible = progressInfo.IsCancelPossible;
            IsProgressPercent = progressInfo.IsProgressPercent;

            // An info that is already cancelled when it arrives shows the canceling state. That
            // state overrides the IsIndeterminate and IsCancelPossible values just copied, and no
            // Message is taken from the info.
            if (progressInfo.GetIsCanceledByUser())
            {
                SetCancelingUIState();
            }
            else
            {
                if (IsProgressPercent)
                {
                    SetProgressPercentUIState(progressInfo);
                }
                else
                {
                    SetProgressTotalUIState(progressInfo);
                }
            }
        }

        private void OnProgressPercentChanged(double percent)
        {
            UpdatePercentUI(percent);
        }

        private void UpdatePercentUI(double percent)
        {
            // Math.Round uses banker's rounding by default, so 12.5 becomes 12 and 13.5 becomes
            // 14. Min caps the result, so 101.7 rounds to 102 and is shown as 100. There is no
            // lower bound, and a value beyond the int range makes Convert.ToInt32 throw.
            double roundedPercent = Math.Round(percent, 0);
            ProgressCurrent = Math.Min(100, Convert.ToInt32(roundedPercent));
            // A fixed total of 100 lets the same ProgressCurrent/ProgressTotal bar bindings serve
            // percent mode.
            ProgressTotal = 100;
            Progress = $"{ProgressCurrent}%";
        }

        private void SetCancelingUIState()
        {
            IsCancelPossible = false;
            IsIndeterminate = true;
            Message = "Canceling".Translate();
        }

        private void SetProgressTotalUIState(ProgressInfo progressInfo)
        {
            ProgressTotal = progressInfo.TotalItems;
            Message = progressInfo.Message;
            // The count restarts at zero for each new info, so the text reads "0 of N" until the
            // first count event arrives.
            UpdateTotalUI(0);
        }

        private void UpdateTotalUI(int processedItems)
        {
            ProgressCurrent = processedItems;
            // For example, a total of 40 with 7 items processed gives "7 of 40", after translating
            // the format. A total of zero or below gives empty text. ProgressCurrent is not
            // clamped to the total.
            Progress = ProgressTotal > 0 ? string.Format("{0} of {1}".Translate(), ProgressCurrent, ProgressTotal) : string.Empty;
        }

        private void SetProgressPercentUIState(ProgressInfo progressInfo)
        {
            UpdatePercentUI(progressInfo.ProgressPercent);
            Message = progressInfo.Message;
        }

        private void OnIsVisibleChanged(bool isVisible)
        {
            IsVisible = isVisible;
        }
    }
}
