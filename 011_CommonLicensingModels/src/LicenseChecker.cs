/*
 * Decides at startup whether the app runs licensed or in trial, and locks or unlocks the app's
 * navigation to match. One lazily created instance holds the stored user data. CheckAsync first
 * validates that data offline against a hash of activation code, email and hardware-ID method. If
 * a connection is found, it re-validates the data against the license server. When the stored data
 * fails, it is reset and saved, and a trial query to the server fills CheckTrialResult and
 * TrialDays. UnlockNavigation acts only while _canUnlockNavigation is set; passing license or
 * trial results set that flag and LockNavigation clears it.
 */
using System.Threading.Tasks;
using Common.Web.Interfaces;
using Common.Web;
using Common.Web.DataModels;
using Common.Web.Enums;
using Common.Web.Helpers;
using Common.Web.Models.Abstract;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.ApplicationEnvironment;
using System;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Common.Extensions;
using Common.Settings;
using Unity;

namespace Common.Licensing.Models
{
    public class LicenseChecker
    {
        static readonly object _syncRoot = new object();
        /// <summary>
        /// Lazy creates the instance once, on the first read of Instance, even when several threads
        /// read it at once.
        /// </summary>
        static readonly Lazy<LicenseChecker> _instance = new Lazy<LicenseChecker>(() => new LicenseChecker());

        readonly UserData _userData;
        /// <summary>
        /// CheckOnline waits on this event when waitResult is true, and the background check sets
        /// it. It is reset after each wait so the next waiting call blocks again.
        /// </summary>
        readonly System.Threading.ManualResetEvent _mreCheckOnlineFinished;
        readonly string _appName;
        readonly IAnalyticsHelper _analyticsHelper;

        /// <summary>
        /// Passing license checks and trial results with days left set this flag, and
        /// LockNavigation clears it.
        /// </summary>
        bool _canUnlockNavigation;


        public string ActivationCode => _userData.ActivationCode;
        public bool IsOnline { get; private set; }
        public bool IsTrial { get; private set; }
        public int? TrialDays { get; private set; }
        public SerialValidationResultEnum CheckTrialResult { get; private set; }

        public static LicenseChecker Instance => _instance.Value;

        private LicenseChecker()
        {
            _mreCheckOnlineFinished = new System.Threading.ManualResetEvent(false);
            _userData = new UserData();
            _appName = ApplicationHelper.Instance.AppInfo.AppNameLicensing;

            IsTrial = true;
            TrialDays = null;
            // A value outside the named results, which CheckTrialAsync treats as "no trial result
            // yet" and so queries the server.
            CheckTrialResult = (SerialValidationResultEnum)(-1);

            _analyticsHelper = IOContainer.Instance.Resolve<IAnalyticsHelper>();
        }

        /// <summary>
        /// Returns true when the stored data passes the offline check and the online recheck does
        /// not reject it. Otherwise it returns false after the trial query.
        /// </summary>
        public async Task<bool> CheckAsync(Action onOnlineReCheckFailed)
        {
            if (LoadAndCheckUserDataOffline())
            {
                IsTrial = false;
                bool res = true;

                if (await CheckIsOnlineAsync().ConfigureAwait(false))
                {
                    // With waitResult true, this thread blocks until the server verdict, including
                    // any retry with the latest hardware-ID method.
                    res = CheckOnline(_userData, onOnlineReCheckFailed, true);
                }
                else
                {
                    // Without a connection, the hash-checked stored data is trusted and navigation
                    // is unlocked.
                    _canUnlockNavigation = true;
                    UnlockNavigation();
                }

                OnStartup();
                return res;
            }

            // Stored data that is missing or fails the hash is cleared and saved with the current
            // hardware-ID method before the trial query.
            SettingsHelper.Instance.ResetUserData(_userData);
            _userData.HardwareInfoGenerator = SettingsHelper.Instance.UserHwIdGenerationMethod;
            SettingsHelper.Instance.SaveUserData(_userData);

            await CheckTrialAsync().ConfigureAwait(false);
            OnStartup();

            // False means no valid license, and the caller reads CheckTrialResult and TrialDays to
            // decide what to show.
            return false; 
        }

        public async Task<ResponseData> CheckAsync(string activationCode, string email)
        {
            UserData userData = new UserData
            {
                ActivationCode = activationCode,
                Email = email,
                HardwareInfoGenerator = SettingsHelper.Instance.UserHwIdGenerationMethod
            };
            // The private overload saves these values only when the server answers OK.
            return await CheckAsync(userData).ConfigureAwait(false);
        }

        public void OnFirstTrial()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlOnFirstTrial());
            _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.FirstTrial, IsTrial).DontAwait();
        }

        public void OnContinueTrial()
        {
            UnlockNavigation();
        }

        public void Buy()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlBuy());
        }

        public async void OnActivated()
        {
            // The activation page is skipped only when the app is both Sydalin and Express.
            if (!ApplicationHelper.Instance.IsSydalin || (!ApplicationHelper.Instance.IsExpress))
            {
                UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlOnActivated());
            }
            await _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.Activated, IsTrial, _userData.Email);
        }

        public void OnActivationResult(string s)
        {
            string[] arr = s.Split('%');
            if (arr.Length != 2)
            {
                return;
            }
            UserData userData = new UserData
            {
                ActivationCode = arr[1],
                Email = arr[0],
                HardwareInfoGenerator = SettingsHelper.Instance.UserHwIdGenerationMethod
            };
            // Blocks until the server answers. On success the private CheckAsync has already saved
            // the data and unlocked navigation.
            if (CheckOnline(userData, null, true))
            {
                IsTrial = false;
                OnActivated();
            }
        }

        async void OnStartup()
        {
            // Analytics run only when a connection is found. The sends block on .Result, so they
            // run on the thread pool instead of the caller.
            if (await CheckIsOnlineAsync())
            {
                Task.Run(() =>
                {
                    _ = _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.AppLaunched, IsTrial, IsTrial).Result;
                    _ = _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.LicenseActivation, IsTrial).Result;
                    // The hardware event is sent on each online startup until one send reports
                    // success, which is then persisted in CommonSettings.
                    if (!CommonSettings.Instance.HardwareSent)
                    {
                        bool sent = _analyticsHelper.SendAnalyticsAsync(AnalyticsEventsEnum.Hardware, IsTrial).Result;
                        CommonSettings.Instance.HardwareSent = sent;
                    }
                }).DontAwait();
            }
        }

        private async Task CheckTrialAsync()
        {
            // A definite trial answer is kept, so only a first call or one after ServerError
            // reaches the server.
            if ((CheckTrialResult == (SerialValidationResultEnum)(-1)) || (CheckTrialResult == SerialValidationResultEnum.ServerError))
            {
                // check trial online
                if (await CheckIsOnlineAsync())
                {
                    HardwareInfoGenerator hwIdGenerationMethod = SettingsHelper.Instance.UserHwIdGenerationMethod;
                    await CheckTrialOnServerAsync(hwIdGenerationMethod);
                }
                else
                {
                    // Recording ServerError without a connection lets a later call retry.
                    CheckTrialResult = SerialValidationResultEnum.ServerError;
                }
            }
        }

        /// <summary>
        /// Runs the server check on the thread pool. result stays true unless the server gives a
        /// definite rejection, and ServerError counts as a pass. If the stored data used an older
        /// hardware-ID method, the check retries with the latest method before locking. For
        /// example, an older-method code that is rejected but accepted with the latest method gets
        /// saved with the latest method, and result stays true.
        /// </summary>
        bool CheckOnline(UserData userData, Action onOnlineReCheckFailed = null, bool waitResult = false)
        {
            bool result = true;

            Task.Run(async () =>
            {
                ResponseData response = await CheckAsync(userData);
                if (response.Result != SerialValidationResultEnum.OK && response.Result != SerialValidationResultEnum.ServerError)
                {
                    if (userData.IsLatestHwIdGenerationMethod())
                    {
                        LockNavigation();
                        onOnlineReCheckFailed?.Invoke();
                        result = false;
                        if (waitResult)
                        {
                            _mreCheckOnlineFinished.Set();
                        }
                    }
                    else
                    {
                        UserData userDataLatest = new UserData();
                        userData.CopyTo(userDataLatest);
                        userDataLatest.HardwareInfoGenerator = SettingsHelper.Instance.GetLatestHwIdGenerationMethod();
                        await Task.Run(async () =>
                        {
                            response = await CheckAsync(userDataLatest);
                            if (response.Result != SerialValidationResultEnum.OK && response.Result != SerialValidationResultEnum.ServerError)
                            {
                                LockNavigation();
                                onOnlineReCheckFailed?.Invoke();
                                result = false;
                                if (waitResult)
                                {
                                    _mreCheckOnlineFinished.Set();
                                }
                            }
                        });
                    }
                }

                if (waitResult)
                {
                    _mreCheckOnlineFinished.Set();
                }
                else
                {
                    // Without waiting, the caller has already received true, and the trial state
                    // is refreshed afterwards in the background.
                    await CheckTrialAsync();
                }
            });

            if (waitResult)
            {
                _mreCheckOnlineFinished.WaitOne();
                // Returns the event to unsignaled so a later waiting call blocks.
                _mreCheckOnlineFinished.Reset();
            }
            return result;
        }

        /// <summary>
        /// An OK answer copies the data into _userData, stores its new hash and unlocks navigation.
        /// A definite rejection resets the stored data and marks trial. ServerError leaves both the
        /// stored data and the state untouched, so an outage does not revoke a license.
        /// </summary>
        async Task<ResponseData> CheckAsync(UserData userData)
        {
            ResponseData responseData = await CheckLicenseOnServerAsync(userData);
            if (responseData.Result == SerialValidationResultEnum.OK)
            {
                _userData.ActivationCode = userData.ActivationCode;
                _userData.Email = userData.Email;
                // The hash covers code, email and hardware-ID method, so
                // LoadAndCheckUserDataOffline rejects the data at the next start if any of them
                // changes.
                _userData.Hash = GetHash(userData);
                _userData.HardwareInfoGenerator = userData.HardwareInfoGenerator;
                SettingsHelper.Instance.SaveUserData(_userData);

                IsTrial = false;
                _canUnlockNavigation = true;
                UnlockNavigation();
            }
            else
            {
                if (responseData.Result != SerialValidationResultEnum.ServerError)
                {
                    SettingsHelper.Instance.ResetUserData(_userData);
                    _userData.HardwareInfoGenerator = SettingsHelper.Instance.UserHwIdGenerationMethod;
                    SettingsHelper.Instance.SaveUserData(_userData);
                    IsTrial = true;
                }
            }
            return responseData;
        }

        async Task<ResponseData> CheckLicenseOnServerAsync(UserData userData)
        {
            if (!await CheckIsOnlineAsync())
            {
                // No connection is reported as ServerError, so callers treat it like a server
                // outage and keep the current state.
                return new ResponseData(SerialValidationResultEnum.ServerError);
            }

            // Data that passes IsValid goes to the check URL, and anything else goes to the
            // registration URL.
            string url = userData.IsValid() ? UrlManager.Instance.GetCheckURL() : UrlManager.Instance.GetRegistrationURL();
            string data = SpecialWebHelper.GetLicenseRequestData(userData, _appName);

            return await SpecialWebHelper.GetServerResultAsync(url, data);
        }

        private async Task<bool> CheckTrialOnServerAsync(IHardwareIDGenerator hwIdGenerationMethod)
        {
            string reqData = SpecialWebHelper.GetTrialRequestData(_appName, hwIdGenerationMethod);

            (SerialValidationResultEnum resTrial, int trialDaysRes) = await SpecialWebHelper.GetTrialServerResultAsync(UrlManager.Instance.GetTrialURL(), reqData);
            // Both properties are updated whatever the outcome.
            CheckTrialResult = resTrial;
            TrialDays = trialDaysRes;

            // An OK answer with zero days leaves navigation gated, and so does any other result.
            if ((resTrial == SerialValidationResultEnum.OK) && (trialDaysRes > 0))
            {
                _canUnlockNavigation = true;
                return true;
            }
            return false;
        }

        private static class ResetHwIdToLatestMethod
        {
            public const bool ForTrial0Days = false;
            public const bool ForAllTrial = false;
            public const bool OnActivation = false;
        }

        private async Task<bool> CheckIsOnlineAsync()
        {
            // The registration URL doubles as the reachability probe, and each call refreshes
            // IsOnline.
            bool res = await SpecialWebHelper.IsOnlineAsync(UrlManager.Instance.GetRegistrationURL());
            IsOnline = res;
            return res;
        }

        private bool LoadAndCheckUserDataOffline()
        {
            // The && short-circuits, so the hash is not checked when loading fails.
            return SettingsHelper.Instance.LoadUserData(_userData) && IsUserDataValid(_userData);
        }

        private bool IsUserDataValid(UserData userData)
        {
            // The stored hash must match one recomputed from the current fields.
            return userData.IsValid() && userData.Hash.Equals(GetHash(userData));
        }

        private static string GetHash(UserData userData)
        {
            return HardwareHelper.GetHash(userData.ActivationCode, userData.Email, userData.HardwareInfoGenerator);
        }


        private void LockNavigation()
        {
            NavigationManager.Instance.LockByLicense();
            // Clearing the flag makes later UnlockNavigation calls, such as from OnContinueTrial,
            // do nothing until a check passes again.
            _canUnlockNavigation = false;
        }

        private void UnlockNavigation()
        {
            if (_canUnlockNavigation)
            {
                NavigationManager.Instance.UnLockByLicense();
            }
        }
    }
}
