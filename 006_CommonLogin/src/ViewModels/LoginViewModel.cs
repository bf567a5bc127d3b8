/*
 * Binds the trial screen to a LoginModel that it creates and gives two callbacks. Every new day
 * count becomes property changes and screen texts. Counts come from the model on navigation and
 * from OnNavigateTo. Each one passes through SetTrialDays and then InitTrialUi, in that order,
 * because the texts read the flags SetTrialDays sets. Commands are built on first use and forward
 * to the model, and ActivateCommand stays disabled while a check runs. On construction, a trial
 * copy of some Sydalin builds that is offline schedules a notice and then the close command.
 */
using System;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.CustomMessageBox;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Licensing.Models;
using Common.Login.Helpers;
using Common.Login.Models;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Prism.Commands;

namespace Common.Login.ViewModels
{
    /// <summary>
    /// View model for the trial/activation screen. It derives caption, info text, background and
    /// command availability from the trial day count and the Sydalin Express flag.
    /// </summary>
    public class LoginViewModel : ObservableItem, INavigateAware
    {
        private LoginModel _model;
        private string _email;
        private string _activationCode;
        private int? _trialDays;
        /// <summary>
        /// True until a real count arrives. While set, Continue is disabled and the trial texts are
        /// shown.
        /// </summary>
        private bool _isTrialDaysUndefined;
        /// <summary>
        /// Guards ActivateCommand. It stays true after a successful activation, so the command
        /// remains disabled.
        /// </summary>
        private bool _isCheckInProgress;
        private string _captionText;
        private string _infoText;
        private string _infoAdditionalText;
        private string _backgroundPath;
        private bool _isReview;
        private bool _isActivationDialogPossible;
        private bool _isActivationDialogVisible;

        private DelegateCommand _activateCommand;
        private DelegateCommand _сontinueTrialCommand;
        private DelegateCommand _сancelCommand;
        private DelegateCommand _buyCommand;

        private bool _isSydalinExpress => ApplicationHelper.Instance.IsSydalin && ApplicationHelper.Instance.IsExpress;

        private const string _backgroundPathReview =
            "pack://application:,,,/Common.Login;component/Resources/Review@2x.png";

        private const string _backgroundPathTrial =
            "pack://application:,,,/Common.Login;component/Resources/Trial@2x.png";

        private const string _backgroundPathExpired =
            "pack://application:,,,/Common.Login;component/Resources/Expired@2x.png";

        private const string _backgroundPathSydalin =
            "pack://application:,,,/Common.Login;component/Resources/Sydalin@2x.png";

        public string Email
        {
            get => _email;
            set
            {
                if (_email != value)
                {
                    _email = value;
                    RaisePropertyChanged(nameof(Email));
                }
            }
        }

        public string ActivationCode
        {
            get => _activationCode;
            set
            {
                // A null value is ignored and the previous code is kept.
                if (value != null && _activationCode != value)
                {
                    _activationCode = value;
                    RaisePropertyChanged(nameof(ActivationCode));
                }
            }
        }

        public int? TrialDays
        {
            get => _trialDays;
            // Routed through SetTrialDays, so null marks the count undefined instead of clearing
            // the stored value.
            set => SetTrialDays(value);
        }

        /// <summary>
        /// Zero counts as expired: 0 gives false, 1 gives true.
        /// </summary>
        public bool IsContinueTrialPossible => TrialDays.HasValue && TrialDays.Value > 0;

        public bool IsTrialDaysUndefined
        {
            get => _isTrialDaysUndefined;
            set
            {
                if (_isTrialDaysUndefined != value)
                {
                    _isTrialDaysUndefined = value;
                    RaisePropertyChanged(nameof(IsTrialDaysUndefined));
                }
            }
        }

        public string CaptionText
        {
            get => _captionText;
            set
            {
                if (_captionText != value)
                {
                    _captionText = value;
                    RaisePropertyChanged(nameof(CaptionText));
                }
            }
        }

        public string InfoText
        {
            get => _infoText;
            set
            {
                if (_infoText != value)
                {
                    _infoText = value;
                    RaisePropertyChanged(nameof(InfoText));
                }
            }
        }

        public string InfoAdditionalText
        {
            get => _infoAdditionalText;
            set
            {
                if (_infoAdditionalText != value)
                {
                    _infoAdditionalText = value;
                    RaisePropertyChanged(nameof(InfoAdditionalText));
                }
            }
        }

        public string BackgroundPath
        {
            get => _backgroundPath;
            set
            {
                if (_backgroundPath != value)
                {
                    _backgroundPath = value;
                    RaisePropertyChanged(nameof(BackgroundPath));
                }
            }
        }

        public bool IsReview
        {
            get => _isReview;
            private set
            {
                if (_isReview != value)
                {
                    _isReview = value;
                    RaisePropertyChanged(nameof(IsReview));
                }
            }
        }

        public bool IsActivationDialogPossible
        {
            get => _isActivationDialogPossible;
            set
            {
                if (_isActivationDialogPossible != value)
                {
                    _isActivationDialogPossible = value;
                    RaisePropertyChanged(nameof(IsActivationDialogPossible));
                }
            }
        }

        public bool IsActivationDialogVisible
        {
            get => _isActivationDialogVisible;
            set
            {
                if (_isActivationDialogVisible != value)
                {
                    _isActivationDialogVisible = value;
                    RaisePropertyChanged(nameof(IsActivationDialogVisible));
                    // IsActivationInputVisible depends on this flag, so its change is raised too.
                    RaisePropertyChanged(nameof(IsActivationInputVisible));
                }
            }
        }

        /// <summary>
        /// The input shows when the dialog is open or the trial cannot continue; with 0 days it
        /// shows whatever the dialog flag is.
        /// </summary>
        public bool IsActivationInputVisible => IsActivationDialogVisible || !IsContinueTrialPossible;

        public bool IsEmailVisible => !_isSydalinExpress;

        public bool IsTrialDaysVisible => !_isSydalinExpress;

        public LoginViewModel(Action onCheckSuccess, bool isReview = false)
        {
            Init(onCheckSuccess, isReview);
        }

        /// <summary>
        /// Commands are created on first access; SetTrialDays may be the first code to touch
        /// ContinueTrialCommand.
        /// </summary>
        public DelegateCommand ActivateCommand => _activateCommand ?? (_activateCommand =
            new DelegateCommand(OnActivateCommand, OnCanActivateCommand));

        public DelegateCommand ContinueTrialCommand => _сontinueTrialCommand ?? (_сontinueTrialCommand =
            new DelegateCommand(OnContinueTrialCommand, OnCanContinueTrialCommand));

        public DelegateCommand CancelCommand => _сancelCommand ?? (_сancelCommand = new DelegateCommand(OnCancelCommand));

        public DelegateCommand BuyCommand => _buyCommand ?? (_buyCommand = new DelegateCommand(OnBuyCommand));

        private bool OnCanActivateCommand() => !_isCheckInProgress;

        /// <summary>
        /// The command is disabled before the await and re-enabled only when activation fails, so
        /// the user can retry after an error but not after success.
        /// </summary>
        private async void OnActivateCommand()
        {
            _isCheckInProgress = true;
            ActivateCommand.RaiseCanExecuteChanged();

            if (await _model.ActivateAsync(Email, ActivationCode))
            {
                return;
            }

            _isCheckInProgress = false;
            ActivateCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Needs a known count above zero and a build that is not Sydalin Express.
        /// </summary>
        private bool OnCanContinueTrialCommand() => !IsTrialDaysUndefined && IsContinueTrialPossible && !_isSydalinExpress;

        private void OnContinueTrialCommand() => _model.ContinueTrial();

        /// <summary>
        /// Does nothing outside Sydalin Express. In Express it shows the activation dialog and then
        /// asks the application to close.
        /// </summary>
        private void OnCancelCommand()
        {
            if (_isSydalinExpress)
            {
                IsActivationDialogVisible = true;

                _model.CloseApplication();
            }
        }

        private void OnBuyCommand() => _model.Buy();

        private void Init(Action onCheckSuccess, bool isReview = false)
        {
            IsReview = isReview;
            // Goes through SetTrialDays, which derives IsContinueTrialPossible,
            // IsActivationDialogPossible and the dialog visibility from 15 days before any real
            // count is known. It runs before the model exists, and SetTrialDays does not use the
            // model.
            TrialDays = 15;
            // Undoes the defined flag that SetTrialDays just cleared. Continue stays disabled and
            // InitTrialUi shows the trial texts until a real count arrives.
            IsTrialDaysUndefined = true;

            // The model reports back only through the two delegates assigned next.
            _model = new LoginModel(onCheckSuccess);
            _model.NotificationRequired = OnNotificationRequired;
            _model.TrialDaysChanged = OnTrialDaysChanged;

            InitTrialUi();

            CloseOffline();
        }

        private void OnNotificationRequired(MessageBoxInfo info) => Common.CustomMessageBox.CustomMessageBox.ShowDialog(info);

        private void OnTrialDaysChanged(int? trialDays)
        {
            // Must run before InitTrialUi, which reads IsTrialDaysUndefined and
            // IsContinueTrialPossible as updated here.
            SetTrialDays(trialDays);

            InitTrialUi();
        }

        private void InitTrialUi()
        {
            // Review mode takes precedence over every trial state and also skips the Sydalin
            // background override below.
            if (IsReview)
            {
                BackgroundPath = _backgroundPathReview;
                CaptionText = TranslatorExtension.Translate("Looks like you enjoy <AppName>");
                InfoText = TranslatorExtension.Translate("Your trial period ends soon.\nPurchase the full version to continue making great photos that everyone enjoys.");
                InfoAdditionalText = string.Empty;

                return;
            }

            // An undefined count is treated as trial, so the screen shown before a real count
            // arrives uses the trial texts.
            if (IsTrialDaysUndefined || IsContinueTrialPossible)
            {
                BackgroundPath = _backgroundPathTrial;
                CaptionText = TranslatorExtension.Translate("<AppName> is in Trial Mode");
                InfoText = TranslatorExtension.Translate("Enter your email and the activation code to unlock the full version of <AppName> that doesn't have any time limits. Click Buy to get the activation code.");
                InfoAdditionalText = TranslatorExtension.Translate("Click Continue to use <AppName> in the trial mode.");
            }
            else
            {
                BackgroundPath = _backgroundPathExpired;

                // In the expired branch, Express builds get their own welcome and activation-key
                // texts.
                CaptionText = _isSydalinExpress ? TranslatorExtension.Translate("Welcome to\n<AppName>") : TranslatorExtension.Translate("Trial Period Expired");

                InfoText = _isSydalinExpress ? TranslatorExtension.Translate("Please enter your activation key below.\n\nIf you have questions, contact: support@vendor.example") : TranslatorExtension.Translate("To continue using <AppName> enter your email and the activation code below. If you don't have an activation code, click Buy to purchase the full version of <AppName> and enjoy all tools and features. Plus get free performance updates and 24/7 customer support.");
                InfoAdditionalText = string.Empty;
            }

            // Applied after the branches above, so Sydalin builds always get the Sydalin
            // background, even in the expired state. The review branch returns earlier and is not
            // affected.
            if (ApplicationHelper.Instance.IsSydalin)
            {
                BackgroundPath = _backgroundPathSydalin;
            }
        }

        /// <summary>
        /// Only Sydalin and Sydalin AI trial copies are affected. When offline they show a message
        /// and then run the close command.
        /// </summary>
        private static void CloseOffline()
        {
            if (LicenseChecker.Instance.IsTrial)
            {
                // Checks only the Sydalin3 and Sydalin4 application IDs, and only for a trial
                // license when the checker reports offline.
                if (ApplicationHelper.Instance.AppInfo.ApplicationID == ApplicationIDEnum.Sydalin3 ||
                    ApplicationHelper.Instance.AppInfo.ApplicationID == ApplicationIDEnum.Sydalin4)
                {
                    if (!LicenseChecker.Instance.IsOnline)
                    {
                        // The continuation runs on a thread-pool thread and shows the notice
                        // through the dispatcher. Invoke waits until the modal box is dismissed,
                        // and only then does the close command execute.
                        Task.Delay(300).ContinueWith(_ =>
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                System.Windows.MessageBox.Show(TranslatorExtension.Translate("To use the trial version of Sydalin, please connect your device to the Internet."));
                            });

                            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands.Close.Execute();
                        });
                    }
                }
            }
        }

        public void OnNavigateTo(IImageDocument document)
        {
            // Negative counts are clamped to 0, so an overrun trial shows as expired. The document
            // argument is not used.
            OnTrialDaysChanged(LicenseChecker.Instance.TrialDays < 0 ? 0 : LicenseChecker.Instance.TrialDays);
        }

        public void OnNavigateFrom()
        {
        }

        private void SetTrialDays(int? trialDays)
        {
            if (trialDays.HasValue)
            {
                _trialDays = trialDays;

                // These derived properties have no setters, so their changes are raised here by
                // hand.
                RaisePropertyChanged(nameof(TrialDays));
                RaisePropertyChanged(nameof(IsContinueTrialPossible));
                RaisePropertyChanged(nameof(IsActivationInputVisible));

                IsTrialDaysUndefined = false;

                // Express builds always show the activation dialog. Elsewhere it starts hidden and
                // is possible only while the trial can continue; for example, 0 days gives false.
                IsActivationDialogVisible = _isSydalinExpress;
                IsActivationDialogPossible = _isSydalinExpress || IsContinueTrialPossible;

                // Re-evaluates Continue now that both the count and the undefined flag have
                // changed.
                ContinueTrialCommand.RaiseCanExecuteChanged();
            }
            else
            {
                // The stored count is kept and only the undefined flag is set, which disables
                // Continue.
                IsTrialDaysUndefined = true;
            }
        }
    }
}
