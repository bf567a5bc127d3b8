/*
 * Turns login input and the server's validation result into localized message-box descriptions,
 * and returns null when there is nothing to report. The input checks run before any server call,
 * and the server result is mapped afterwards. Both paths share one static countdown of wrong
 * activation codes. It lives for the whole process and drops on every rejected code, whether the
 * code failed locally or on the server, so the number shown keeps falling across attempts.
 */
using System.Windows;
using Common.Infrastructure.Logics;
using Common.MVVM.DataModels;
using Common.Web.DataModels;
using Common.Web.Enums;
using Common.Web.Helpers;
using Common.Localizer.Helpers;

namespace Common.Login.Helpers
{
    internal static class LoginValidationHelper
    {
        /// <summary>
        /// Shared by both methods and never reset here. The first wrong code reports 5 attempts
        /// left and the fifth reports 1. From the sixth on, the count is 0 or below, the fixed
        /// "tried 5 times" text is shown, and the count keeps going negative.
        /// </summary>
        private static int _attemptsCount = 5;

        /// <summary>
        /// The checks run in a fixed order and the first failure wins: empty email, email format,
        /// empty code, code format. In Sydalin Express mode both email checks are skipped, so the
        /// email may be empty there. A null result means every check passed.
        /// </summary>
        public static MessageBoxInfo GetLoginInputErrorMessageBoxInfo(string email, string activationCode, bool isSydalinExpress)
        {
            if (!isSydalinExpress && string.IsNullOrEmpty(email))
            {
                return new MessageBoxInfo(
                                          TranslatorExtension.Translate("Email Address field can not be empty"),
                                          TranslatorExtension.Translate("Authentication failed"));
            }
            else if (!isSydalinExpress && !SettingsHelper.Instance.IsValidEmail(email))
            {
                return new MessageBoxInfo(
                                          TranslatorExtension.Translate("Incorrect email address"),
                                          TranslatorExtension.Translate("Authentication failed"));
            }
            else if (string.IsNullOrEmpty(activationCode))
            {
                // An empty code gets a message without an attempt count and does not lower the
                // countdown.
                return isSydalinExpress ? new MessageBoxInfo(TranslatorExtension.Translate("Incorrect Activation Key."), TranslatorExtension.Translate("Authentication failed"))
                                        : new MessageBoxInfo(
                                                             TranslatorExtension.Translate("Format of the Activation Code is incorrect"),
                                                             TranslatorExtension.Translate("Authentication failed"));
            }
            else if (!SettingsHelper.Instance.IsValidActivationCode(activationCode))
            {
                MessageBoxInfo info;

                if (isSydalinExpress)
                {
                    info = new MessageBoxInfo(TranslatorExtension.Translate("Incorrect Activation Key."), TranslatorExtension.Translate("Authentication failed"));
                }
                else
                {
                    // The message is built before the decrement, so it shows the count that
                    // includes the current try.
                    info = _attemptsCount > 0
                           ? new MessageBoxInfo(TranslatorExtension
                                                    .Translate("Incorrect Activation Code. You have %d attempts left").Replace("%d", _attemptsCount.ToString()),
                                                string.Empty)
                           : new MessageBoxInfo(TranslatorExtension
                                                    .Translate("You have tried to enter this code for 5 times already.\nPlease launch the app again and try entering the code."),
                                                string.Empty);
                }

                // Also lowered in Express mode, even though that message shows no count.
                _attemptsCount--;

                return info;
            }

            return null;
        }

        /// <summary>
        /// Maps the server's verdict to a dialog. OK and ValidRetailDemo give null, and any result
        /// not listed falls to the generic failure message at the end.
        /// </summary>
        public static MessageBoxInfo GetValidationErrorMessageBoxInfo(ResponseData responseData, bool isSydalinExpress)
        {
            switch (responseData.Result)
            {
                case SerialValidationResultEnum.OK:
                case SerialValidationResultEnum.ValidRetailDemo:
                    return null;
                // InvalidData is reported to the user as a bad email address.
                case SerialValidationResultEnum.InvalidData:
                    return new MessageBoxInfo(
                                              TranslatorExtension.Translate("Incorrect email address"),
                                              TranslatorExtension.Translate("Authentication failed"));
                // Uses the same wording as the local code check and draws on the same counter, so
                // a server rejection and a local one count alike.
                case SerialValidationResultEnum.NotAuthentic:
                    {
                        MessageBoxInfo info;

                        if (isSydalinExpress)
                        {
                            info = new MessageBoxInfo(TranslatorExtension.Translate("Incorrect Activation Key."), TranslatorExtension.Translate("Authentication failed"));
                        }
                        else
                        {
                            info = _attemptsCount > 0
                                   ? new MessageBoxInfo(TranslatorExtension
                                                            .Translate("Incorrect Activation Code. You have %d attempts left")
                                                            .Replace("%d", _attemptsCount.ToString()),
                                                        string.Empty)
                                   : new MessageBoxInfo(TranslatorExtension
                                                            .Translate(
                                                                       "You have tried to enter this code for 5 times already.\nPlease launch the app again and try entering the code."),
                                                        string.Empty);
                        }

                        _attemptsCount--;

                        return info;
                    }
                // Both format placeholders are filled with MaxDevicesCount. The OK button is
                // relabeled Manage Licenses and runs OnManageLicenses, while the cancel action
                // slot gets null.
                case SerialValidationResultEnum.ReachedDeviceLimit:
                    return new MessageBoxInfo(
                                              string.Format(
                                                            TranslatorExtension
                                                                .Translate(
                                                                           "You’ve already activated <AppName> on {0} devices with this key." +
                                                                           "To activate it on a new device, you’ll need to reset your licenses by clicking Manage licenses below and then navigating to Evderia Account –> My Software –> Manage my licenses –> Reset all licenses." +
                                                                           " This will deactivate <AppName> on all your devices. But don’t worry – you’ll be able to activate it again on up to {1} devices with your existing key."),
                                                            responseData.MaxDevicesCount,
                                                            responseData.MaxDevicesCount),
                                              TranslatorExtension.Translate("You’ve Reached Your Device Limit"),
                                              MessageBoxButton.OKCancel,
                                              OnManageLicenses,
                                              null,
                                              450)
                    {
                        OkButtonText = TranslatorExtension.Translate("Manage Licenses"),
                        CancelButtonText = TranslatorExtension.Translate("Cancel")
                    };
                case SerialValidationResultEnum.NoInternetConnection:
                    return new MessageBoxInfo(
                                              TranslatorExtension.Translate("Internet connection required.\nTo activate your software you must be connected to the internet.\nPlease fix this and try again."),
                                              TranslatorExtension.Translate("Authentication failed"));
                default:
                    return new MessageBoxInfo(
                                              TranslatorExtension.Translate("Authentication failed"),
                                              TranslatorExtension.Translate("Authentication failed"));
            }
        }

        /// <summary>
        /// Opens the URL that UrlManager returns from GetUrlMenuAccountUserDevices.
        /// </summary>
        private static void OnManageLicenses() => UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlMenuAccountUserDevices());
    }
}
