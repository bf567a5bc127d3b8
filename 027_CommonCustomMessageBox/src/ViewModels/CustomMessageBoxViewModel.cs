/*
 * Holds the bindable state of one message box: its caption, text, which buttons appear, their
 * labels, and the commands those buttons run. Show copies a MessageBoxInfo into these properties.
 * Each button command raises CloseRequest with the matching MessageBoxResult so the hosting view
 * can close itself. OK and Cancel first run the caller-supplied callbacks from the info, while
 * Yes, No and the window close command run none. Defaults come from ResetDialog, which the
 * constructor runs once.
 */
using System;
using System.Windows;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Prism.Commands;

namespace Common.CustomMessageBox.ViewModels
{
    public class CustomMessageBoxViewModel : ObservableItem
    {
        #region Private Fields

        private bool    _isOkButtonVisible;
        private bool    _isYesButtonVisible;
        private bool    _isNoButtonVisible;
        private bool    _isCancelButtonVisible;
        private string  _caption;
        private string  _content;
        private string  _okButtonText;
        private string  _yesButtonText;
        private string  _noButtonText;
        private string  _cancelButtonText;
        /// <summary>
        /// Starts unbounded; Show replaces it with the width from the info.
        /// </summary>
        private int     _maxWidth  = int.MaxValue;

        private DelegateCommand     _okButtonCommand;
        private DelegateCommand     _yesButtonCommand;
        private DelegateCommand     _noButtonCommand;
        private DelegateCommand     _cancelButtonCommand;
        private DelegateCommand     _closeWindowCommand;

        /// <summary>
        /// Callbacks taken from MessageBoxInfo in Show; either may be null, and then its button
        /// only closes the dialog.
        /// </summary>
        private Action              _okCommand;
        private Action              _cancelCommand;

        #endregion



        #region Services

        /// <summary>
        /// Raised with the result chosen by a button; the hosting view listens to it to close the
        /// window.
        /// </summary>
        public event EventHandler<MessageBoxResult> CloseRequest;

        #endregion



        #region Properties

        /// <summary>
        /// Each setter stores the value and raises PropertyChanged unconditionally, with no check
        /// for an unchanged value.
        /// </summary>
        public bool IsOkButtonVisible
        {
            get => _isOkButtonVisible;
            set
            {
                _isOkButtonVisible = value;
                RaisePropertyChanged();
            }
        }

        public bool IsYesButtonVisible
        {
            get => _isYesButtonVisible;
            set
            {
                _isYesButtonVisible = value;
                RaisePropertyChanged();
            }
        }

        public bool IsNoButtonVisible
        {
            get => _isNoButtonVisible;
            set
            {
                _isNoButtonVisible = value;
                RaisePropertyChanged();
            }
        }

        public bool IsCancelButtonVisible
        {
            get => _isCancelButtonVisible;
            set
            {
                _isCancelButtonVisible = value;
                RaisePropertyChanged();
            }
        }



        public string Caption
        {
            get => _caption;
            set
            {
                _caption = value;
                RaisePropertyChanged();
            }
        }

        public string Content
        {
            get => _content;
            set
            {
                _content = value;
                RaisePropertyChanged();
            }
        }



        public string OkButtonText
        {
            get => _okButtonText;
            set
            {
                _okButtonText = value;
                RaisePropertyChanged();
            }
        }

        public string YesButtonText
        {
            get => _yesButtonText;
            set
            {
                _yesButtonText = value;
                RaisePropertyChanged();
            }
        }

        public string NoButtonText
        {
            get => _noButtonText;
            set
            {
                _noButtonText = value;
                RaisePropertyChanged();
            }
        }

        public string CancelButtonText
        {
            get => _cancelButtonText;
            set
            {
                _cancelButtonText = value;
                RaisePropertyChanged();
            }
        }



        public int MaxWidth
        {
            get => _maxWidth;
            set
            {
                _maxWidth = value;
                RaisePropertyChanged();
            }
        }



        /// <summary>
        /// Commands are created on first read and cached in their fields, so bindings always get
        /// the same instance.
        /// </summary>
        public DelegateCommand OkButtonCommand => _okButtonCommand ?? (_okButtonCommand = new DelegateCommand(OkButtonCommandExecute));

        public DelegateCommand YesButtonCommand => _yesButtonCommand ?? (_yesButtonCommand = new DelegateCommand(YesButtonCommandExecute));

        public DelegateCommand NoButtonCommand => _noButtonCommand ?? (_noButtonCommand = new DelegateCommand(NoButtonCommandExecute));

        public DelegateCommand CancelButtonCommand => _cancelButtonCommand ?? (_cancelButtonCommand = new DelegateCommand(CancelButtonCommandExecute));

        public DelegateCommand CloseWindowCommand => _closeWindowCommand ?? (_closeWindowCommand = new DelegateCommand(CloseWindowCommandExecute));

        #endregion



        // ====================================================================== //
        // ============              Constructors              ============== //
        // ====================================================================== //

        #region Constructors

        public CustomMessageBoxViewModel ()
        {
            ResetDialog();
        }

        #endregion



        public void Show (MessageBoxInfo info)
        {
            MaxWidth = info.MaxWidth;

            Caption = info.Caption;
            Content = info.Text;

            // Callbacks are replaced each time Show runs, so a null in the info clears a callback
            // set by an earlier call.
            _okCommand = info.OkCommand;
            _cancelCommand = info.CancelCommand;

            // Flags are only switched on here; only ResetDialog switches them off, and it runs in
            // the constructor alone.
            SetButtonVisibility(info.Buttons);
            SetButtonText(info.OkButtonText, info.YesButtonText, info.NoButtonText, info.CancelButtonText);
        }



        #region Private Members

        private void SetButtonVisibility (MessageBoxButton messageButtons)
        {
            // Example: YesNoCancel shows Yes, No and Cancel while OK stays hidden; OK alone shows
            // just the OK button. A value matching no case leaves every flag as it was.
            switch (messageButtons)
            {
                case MessageBoxButton.OK:
                    IsOkButtonVisible = true;
                    break;

                case MessageBoxButton.OKCancel:
                    IsOkButtonVisible = true;
                    IsCancelButtonVisible = true;
                    break;

                case MessageBoxButton.YesNo:
                    IsYesButtonVisible = true;
                    IsNoButtonVisible = true;
                    break;

                case MessageBoxButton.YesNoCancel:
                    IsYesButtonVisible = true;
                    IsNoButtonVisible = true;
                    IsCancelButtonVisible = true;
                    break;
            }
        }

        /// <summary>
        /// Null or empty input keeps the current label, which is the translated default from
        /// ResetDialog unless it was set earlier. For example, okButtonText "Save" gives "Save",
        /// while an empty yesButtonText keeps "Yes".Translate().
        /// </summary>
        private void SetButtonText (string okButtonText = null, string yesButtonText = null, string noButtonText = null, string cancelButtonText = null)
        {
            OkButtonText     = string.IsNullOrEmpty(okButtonText)     ? OkButtonText     : okButtonText;

            YesButtonText    = string.IsNullOrEmpty(yesButtonText)    ? YesButtonText    : yesButtonText;
            NoButtonText     = string.IsNullOrEmpty(noButtonText)     ? NoButtonText     : noButtonText;
            
            CancelButtonText = string.IsNullOrEmpty(cancelButtonText) ? CancelButtonText : cancelButtonText;
        }

        /// <summary>
        /// Hides all four buttons and loads translated default labels, so a dialog shows no button
        /// until SetButtonVisibility enables some.
        /// </summary>
        private void ResetDialog ()
        {
            IsCancelButtonVisible = false;
            IsNoButtonVisible     = false;
            IsYesButtonVisible    = false;
            IsOkButtonVisible     = false;

            OkButtonText     = "OK".Translate();
            YesButtonText    = "Yes".Translate();
            NoButtonText     = "No".Translate();
            CancelButtonText = "Cancel".Translate();
        }



        private void OkButtonCommandExecute ()
        {
            // The callback runs before the close request, so it executes while the dialog is still
            // open; if it throws, the close request is never raised.
            _okCommand?.Invoke();
            RaiseCloseRequest(MessageBoxResult.OK);
        }

        /// <summary>
        /// Yes and No report their result without running any callback.
        /// </summary>
        private void YesButtonCommandExecute ()
        {
            RaiseCloseRequest(MessageBoxResult.Yes);
        }

        private void NoButtonCommandExecute ()
        {
            RaiseCloseRequest(MessageBoxResult.No);
        }

        private void CancelButtonCommandExecute ()
        {
            // Same order as OK: the callback runs first, then the Cancel result is raised.
            _cancelCommand?.Invoke();
            RaiseCloseRequest(MessageBoxResult.Cancel);
        }

        /// <summary>
        /// Closing through the window's own close command reports Cancel but, unlike the Cancel
        /// button, does not run _cancelCommand.
        /// </summary>
        private void CloseWindowCommandExecute ()
        {
            RaiseCloseRequest(MessageBoxResult.Cancel);
        }



        /// <summary>
        /// With no subscriber the null-conditional call does nothing and the dialog stays open.
        /// </summary>
        private void RaiseCloseRequest (MessageBoxResult dialogResult)
        {
            CloseRequest?.Invoke(this, dialogResult);
        }

        #endregion
    }
}
