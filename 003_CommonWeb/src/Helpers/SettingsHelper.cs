/*
 * Keeps the activated user's data (email, activation code, hash and hardware-ID generator) in a
 * process-wide singleton backed by the encrypted XML file User.bin in the app settings folder. On
 * first access, Init migrates any older settings file into User.bin and then loads it.
 * UserHwIdGenerationMethod then reports the stored generator, or the newest one when nothing
 * loaded. Saving encrypts the XML with MD5HashKey, writes the file, copies the data into the
 * cached instance and sets the Sentry user name to the current hardware ID.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.CrashLogging;
using Common.Infrastructure.Helpers;
using Common.Web.Constants;
using Common.Web.DataModels;
using Common.Web.Models;
using Common.Web.Models.Abstract;
using System;
using System.IO;
using System.Text.RegularExpressions;
using Unity;

namespace Common.Web.Helpers
{
    public class SettingsHelper
    {
        /// <summary>
        /// File names for three data formats. Only the last is written; the first two are read once
        /// by ConvertOldUserData and then deleted.
        /// </summary>
        private static class UserDataFileNames
        {
            public const string Version0_UserSettingsUnencrypted = "UserSettings.xml";
            public const string Version1_UserSettingsEncrypted = "User.dat";
            public const string Version2_UserDataHwIdGenerationMethodEncrypted = "User.bin";
        }

        private static readonly object _syncRoot = new object();
        private static SettingsHelper _instance;

        private readonly UserData _userData;
        private readonly IPathsProvider _pathProvider;
        private string _userDataFilePath;
        /// <summary>
        /// Set only by Init. It is false when the file is missing or unreadable, which makes
        /// UserHwIdGenerationMethod ignore _userData.
        /// </summary>
        private bool _isUserDataLoaded;

        /// <summary>
        /// A double-checked lock creates the instance once. _instance is assigned before Init runs,
        /// so the nested Instance call made during Init (SaveUserData, then OnNewUserData, then
        /// HardwareHelper.GetUserHID) returns this same object instead of building another.
        /// </summary>
        public static SettingsHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new SettingsHelper();
                            _instance.Init();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// If user data cannot be loaded we return the latest possible hwid generation method
        /// </summary>
        public HardwareInfoGenerator UserHwIdGenerationMethod
        {
            get
            {
                if (!_isUserDataLoaded) return GetLatestHwIdGenerationMethod();

                // if data is loaded, we return the hwid that was used during email based activation and activation hash calculation
                return _userData.HardwareInfoGenerator;
            }
        }

        private SettingsHelper()
        {
            // Resolves the paths provider from the Unity container, which must be configured
            // before Instance is first used.
            _pathProvider = IOContainer.Instance.Resolve<IPathsProvider>();

            _userData = new UserData();
        }

        private void Init()
        {
            _userDataFilePath = Path.Combine(_pathProvider.GetAppSettingsFolder(), 
                UserDataFileNames.Version2_UserDataHwIdGenerationMethodEncrypted);

            // Conversion runs before loading so a migrated file is already in User.bin. During it
            // _isUserDataLoaded is still false, so the Sentry name set by SaveUserData uses the
            // latest generator.
            ConvertOldUserData();

            _isUserDataLoaded = LoadUserData(_userData);
        }

        /// <summary>
        /// Fills the object passed in rather than returning a new one. Returns false if the file is
        /// missing or if any step (read, decrypt, XML parse, copy) throws.
        /// </summary>
        public bool LoadUserData(UserData userData)
        {
            bool result = false;
            if (!File.Exists(_userDataFilePath))
            {
                return result;
            }

            try
            {
                var value = File.ReadAllText(_userDataFilePath);
                var decrypted = CryptHelper.Decrypt(value, SpecialConsts.MD5HashKey);
                var userDataTemp = EncodingHelper.FromXmlString<UserData>(decrypted);
                userDataTemp.CopyTo(userData);

                // Backward compatibility for data saved without a hwid generator
                if (userData.HardwareInfoGenerator == null)
                {
                    // Maps stored method numbers to generators: 0 to V1, 1 to V2, and 2 or any
                    // unknown value to V3.
                    switch (userDataTemp.HwIdGenerationMethod)
                    {
                        case 0:
                            userData.HardwareInfoGenerator = new HardwareIDGeneratorV1();
                            break;
                        case 1:
                            userData.HardwareInfoGenerator = new HardwareIDGeneratorV2();
                            break;
                        case 2:
                            userData.HardwareInfoGenerator = new HardwareIDGeneratorV3();
                            break;
                        default:
                            userData.HardwareInfoGenerator = new HardwareIDGeneratorV3();
                            break;
                    }
                }
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns false on any exception. If the write fails, OnNewUserData does not run, so the
        /// cached data stays as it was.
        /// </summary>
        public bool SaveUserData(UserData userData)
        {
            bool result;
            try
            {
                var encrypted = CryptHelper.Encrypt(EncodingHelper.ToXmlString(userData), SpecialConsts.MD5HashKey);
                File.WriteAllText(_userDataFilePath, encrypted);
                OnNewUserData(userData);

                result = true;
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }


        /// <summary>
        /// Performs reset of runtime state by overwriting the input object
        /// </summary>
        public void ResetUserData(UserData userData)
        {
            // Overwrites the given object with the fields of a blank UserData; the file and the
            // cached instance are not touched.
            UserData newUserData = new UserData();
            
            newUserData.CopyTo(userData);
        }

        public void ConvertOldUserData()
        {
            var oldUserSettings = Path.Combine(_pathProvider.GetAppSettingsFolder(), 
                UserDataFileNames.Version0_UserSettingsUnencrypted);
            var ezAllUserSettings = Path.Combine(_pathProvider.GetAppSettingsFolder(), 
                UserDataFileNames.Version1_UserSettingsEncrypted);

            // The encrypted version 1 file takes priority; if both old files exist, only it is
            // converted and deleted, and the XML file is left in place.
            bool encrypted = File.Exists(ezAllUserSettings);
            if (!encrypted && !File.Exists(oldUserSettings)) return;

            var userSettingsFile = encrypted ? ezAllUserSettings : oldUserSettings;
            // Any exception skips the delete and is swallowed, so a failed conversion keeps the
            // old file and is tried again on the next start.
            try
            {
                var value = File.ReadAllText(userSettingsFile);
                if (encrypted) value = CryptHelper.Decrypt(value, SpecialConsts.MD5HashKey);

                var userSettings = EncodingHelper.FromXmlString<UserSettings>(value);
                var userData = GetUserData(userSettings);

                SaveUserData(userData);

                // remove after conversion
                File.Delete(userSettingsFile);
            }
            catch (Exception)
            {
            }
        }

        public bool IsValidEmail(string email)
        {
            if (string.IsNullOrEmpty(email)) return false;

            return Regex.IsMatch(email,
                @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }

        public bool IsValidActivationCode(string activationCode)
        {
            // 24 characters is exactly five groups of four plus four dashes, so together with the
            // pattern below, a single match means the whole string fits, as with
            // "ABCD-1234-EFGH-5678-IJKL". Lowercase letters also pass because of IgnoreCase.
            if (string.IsNullOrEmpty(activationCode) || activationCode.Length != 24) return false;

            var regex = new Regex(@"[A-Z0-9]{4}-[A-Z0-9]{4}-[A-Z0-9]{4}-[A-Z0-9]{4}-[A-Z0-9]{4}",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

            return regex.Matches(activationCode).Count == 1;
        }

        /// <summary>
        /// Returns a new instance on each call; HardwareHelper caches by type, so repeated calls
        /// still reuse one ID.
        /// </summary>
        public HardwareInfoGenerator GetLatestHwIdGenerationMethod()
        {
            // The point is to always make sure that user stays activated on the machine they were activated
            // This means that while the sum of properties for which hwid is calculated is same in initial and in latest versions
            // we always return the latest version however we must not remove old versions of Hwid generators
            // ,because we must always provide backward compatibility
            return new HardwareIDGeneratorV3();
        }

        private void OnNewUserData(UserData userData)
        {
            // Updates the cached instance first, then reconfigures the Sentry logger and names the
            // user after the current hardware ID.
            userData.CopyTo(_userData);

            SentryLogger.Configure("", "");
            SentryLogger.SetUserName(HardwareHelper.GetUserHID());
        }

        /// <summary>
        /// Older settings only had an extended flag: true maps to the V2 generator and false to V1,
        /// while email, code and hash are copied unchanged.
        /// </summary>
        private UserData GetUserData(UserSettings userSettings)
        {
            return new UserData
            {
                Email = userSettings.Email,
                ActivationCode = userSettings.ActivationCode,
                Hash = userSettings.Hash,
                HardwareInfoGenerator = userSettings.IsExtended ?
                    (HardwareInfoGenerator)new HardwareIDGeneratorV2() : new HardwareIDGeneratorV1()
            };
        }
    }
}
