/*
 * Runs the login and trial actions behind the view model. It reports back through two public
 * delegate fields that the owner assigns: NotificationRequired for message boxes and
 * TrialDaysChanged for the day count. Activation first validates the input locally, then asks
 * LicenseChecker, and only on an OK result runs the success callback and publishes TrialChanged. A
 * navigation subscription re-reads the trial state each time the login view is shown.
 */
using System;
using System.Threading.Tasks;
using static Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Licensing.Models;
using Common.Login.Helpers;
using Common.MVVM.DataModels;
using Common.Settings;
using Common.Web.DataModels;
using Common.Web.Enums;
using Prism.Events;

namespace Common.Login.Models
{
    public class LoginModel
    {
        private readonly Action _onCheckSuccess;
        private readonly IEventAggregator _eventAggregator;
        private int? _trialDays;

        public Action<MessageBoxInfo> NotificationRequired;

        public Action<int?> TrialDaysChanged;

        /// <summary>
        /// True only when the build is both Sydalin and Express; it switches off the email checks
        /// and the trial-result check.
        /// </summary>
        private static bool IsSydalinExpress => ApplicationHelper.Instance.IsSydalin && ApplicationHelper.Instance.IsExpress;

        public LoginModel(Action onCheckSuccess)
        {
            _onCheckSuccess = onCheckSuccess;

            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            // Subscribed on the UI thread with keepSubscriberReferenceAlive set to false, so Prism
            // holds only a weak reference. The handler stops firing once nothing else references
            // this model.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().
                             Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread, false);
        }

        public void Buy() => LicenseChecker.Instance.Buy();

        /// <summary>
        /// The success callback runs on every continue. OnFirstTrial runs only once, because the
        /// persisted OnContinueTrialShowed flag is set right after it.
        /// </summary>
        public void ContinueTrial()
        {
            LicenseChecker.Instance.OnContinueTrial();

            _onCheckSuccess?.Invoke();

            if (!CommonSettings.Instance.OnContinueTrialShowed)
            {
                LicenseChecker.Instance.OnFirstTrial();
                CommonSettings.Instance.OnContinueTrialShowed = true;
            }
        }

        public void CloseApplication() => ApplicationHelper.CloseApplication();

        /// <summary>
        /// Returns false after showing a message for either failure. No server call is made when
        /// the local checks fail. The checker takes the code before the email.
        /// </summary>
        public async Task<bool> ActivateAsync(string email, string activationCode)
        {
            MessageBoxInfo messageBoxInfo;

            if (!IsLoginInfoValid(email, activationCode, out messageBoxInfo))
            {
                RaiseNotificationRequired(messageBoxInfo);
                return false;
            }

            ResponseData responseData = await LicenseChecker.Instance.CheckAsync(activationCode, email);

            if (!IsSuccessfullyValidated(responseData, out messageBoxInfo))
            {
                RaiseNotificationRequired(messageBoxInfo);
                return false;
            }

            // The owner's callback runs first, then LicenseChecker is told of the activation, then
            // TrialChanged is published to other subscribers.
            _onCheckSuccess?.Invoke();
            LicenseChecker.Instance.OnActivated();
            RaiseTrialChanged();

            return true;
        }

        private bool IsLoginInfoValid(string email, string activationCode, out MessageBoxInfo errorMessageInfo)
        {
            errorMessageInfo = LoginValidationHelper.GetLoginInputErrorMessageBoxInfo(email, activationCode, IsSydalinExpress);

            return errorMessageInfo == null;
        }

        private bool IsSuccessfullyValidated(ResponseData responseData, out MessageBoxInfo errorMessageInfo)
        {
            // Only OK counts as success here; every other result is sent to the helper for its
            // message.
            bool isSuccessfull = responseData.Result == SerialValidationResultEnum.OK;

            errorMessageInfo =
                   isSuccessfull ?
                   null :
                   LoginValidationHelper.GetValidationErrorMessageBoxInfo(responseData, IsSydalinExpress);

            return isSuccessfull;
        }

        private void OnNavigationToModuleChanged(NavigationToViewEnum view)
        {
            if (view == NavigationToViewEnum.Login)
            {
                //when navigating to the login view, check once more whether the trial/login view has to be shown
                ResponseData responseData = new ResponseData(IsSydalinExpress ? SerialValidationResultEnum.OK : LicenseChecker.Instance.CheckTrialResult);

                MessageBoxInfo messageBoxInfo;

                if (!IsSuccessfullyValidated(responseData, out messageBoxInfo))
                {
                    RaiseNotificationRequired(messageBoxInfo);
                }
                else
                {
                    // Negative counts are clamped; for example, -2 becomes 0, which the view model
                    // treats as expired.
                    _trialDays = LicenseChecker.Instance.TrialDays < 0 ? 0 : LicenseChecker.Instance.TrialDays;

                    RaiseTrialDaysChanged(_trialDays);
                }
            }
        }

        /// <summary>
        /// Nothing is shown if the owner has not assigned the delegate.
        /// </summary>
        private void RaiseNotificationRequired(MessageBoxInfo messageBoxInfo) => NotificationRequired?.Invoke(messageBoxInfo);

        private void RaiseTrialDaysChanged(int? trialDays) => TrialDaysChanged?.Invoke(trialDays);

        private void RaiseTrialChanged() => _eventAggregator.GetEvent<TrialChanged>().Publish();
    }
}
