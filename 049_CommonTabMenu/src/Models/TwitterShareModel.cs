/*
 * Signs a user in to Twitter through Tweetinvi's OAuth flow, keeps their tokens in ShareStorage
 * and posts a message with a JPEG image. GetLoginUrl or GetLogOutUrl creates the authentication
 * context, which GetUserData later combines with the verifier read by ParseOAuthResult.
 * LoadUserData restores a saved login instead. Both paths set the Tweetinvi credentials that
 * SharePhoto then uses. Errors are logged and passed to ShowErrorMessage, and the methods then
 * return null or false.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.TabMenu.Helper;
using System;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Tweetinvi;
using Tweetinvi.Models;

namespace Common.TabMenu.Models
{
    public class TwitterShareModel
    {
        /// <summary>
        /// Holds the application key pair that Init chooses from the application ID.
        /// </summary>
        private string _appId;
        private string _appSecret;

        /// <summary>
        /// Created by each login or logout URL request and consumed by GetUserData.
        /// </summary>
        private IAuthenticationContext _authenticationContext;
        /// <summary>
        /// Serves as the OAuth callback address. WebBrowserBehavior also watches for it, so it can
        /// blank the page once Twitter redirects back.
        /// </summary>
        public const string RedirectURL = "https://evderia.com/";

        public Action<string> ShowErrorMessage;

        public TwitterShareModel()
        {
            Init();
        }

        /// <summary>
        /// Each call starts a new authorization and replaces the stored context. If that fails, an
        /// earlier context, if there is one, still supplies the URL; otherwise null is returned.
        /// </summary>
        public Uri GetLoginUrl()
        {
            try
            {
                var applicationCredentials = new ConsumerCredentials(_appId, _appSecret);
                _authenticationContext = AuthFlow.InitAuthentication(applicationCredentials, RedirectURL);
            }
            catch (Exception e)
            {
                Log.Warning(e);
                ShowErrorMessage.Invoke(e.Message);
            }

            return _authenticationContext == null ? null : new Uri(_authenticationContext.AuthorizationURL);
        }

        public Uri GetLogOutUrl()
        {
            try
            {
                var applicationCredentials = new ConsumerCredentials(_appId, _appSecret);
                _authenticationContext = AuthFlow.InitAuthentication(applicationCredentials, RedirectURL);
            }
            catch (Exception e)
            {
                Log.Warning(e);
                ShowErrorMessage.Invoke(e.Message);
            }

            // Switching to the authenticate endpoint with force_login=true makes Twitter ask for
            // credentials again instead of reusing the browser's signed-in session.
            return _authenticationContext == null ? null : new Uri(_authenticationContext.AuthorizationURL.Replace("/oauth/authorize", "/oauth/authenticate") + "&force_login=true");
        }

        public string ParseOAuthResult(Uri resultUri)
        {
            return TryParseOAuth(resultUri);
        }

        /// <summary>
        /// Restores the saved login. A missing or empty key or secret, as Logout leaves them,
        /// returns null without contacting Twitter.
        /// </summary>
        public string LoadUserData()
        {
            try
            {
                var authentificationKey = ShareStorage.LoadAuthenticationKeyTwitter();

                if (string.IsNullOrEmpty(authentificationKey))
                {
                    return null;
                }

                var authentificationSecret = ShareStorage.LoadAuthenticationSecretTwitter();

                if (string.IsNullOrEmpty(authentificationSecret))
                {
                    return null;
                }

                var userCredentials = Auth.SetUserCredentials(_appId, _appSecret, authentificationKey, authentificationSecret);

                return GetUserName(userCredentials);
            }
            catch (Exception e)
            {
                Log.Warning(e);
                ShowErrorMessage.Invoke(e.Message);
            }

            return null;
        }

        public string GetUserData(string verifierCode)
        {
            try
            {
                // Needs the context from GetLoginUrl or GetLogOutUrl. The new tokens are saved so
                // that LoadUserData can restore them next time.
                var userCredentials = AuthFlow.CreateCredentialsFromVerifierCode(verifierCode, _authenticationContext);

                if (userCredentials == null)
                {
                    return null;
                }

                Auth.SetCredentials(userCredentials);
                ShareStorage.SaveAuthenticationTokenTwitter(userCredentials.AccessToken, userCredentials.AccessTokenSecret);
                return GetUserName(userCredentials);
            }
            catch (Exception e)
            {
                Log.Warning(e);
                ShowErrorMessage.Invoke(e.Message);
            }

            return null;
        }

        public void Logout()
        {
            // Saves empty values instead of removing the element, and LoadUserData treats them as
            // signed out.
            ShareStorage.SaveAuthenticationTokenTwitter(string.Empty, string.Empty);
        }

        /// <summary>
        /// An empty message is rejected through the same catch as a publish failure, so both cases
        /// report the error and return false.
        /// </summary>
        public bool SharePhoto(string message, BitmapSource image)
        {
            try
            {
                if (string.IsNullOrEmpty(message))
                {
                    throw new Exception("Message can't be empty.");
                }

                // The image is encoded as JPEG in memory before publishing.
                var imageBytes = ImageSourceToBytes(new JpegBitmapEncoder(), image);

                Tweet.PublishTweetWithImage(message, imageBytes);
            }
            catch (Exception e)
            {
                Log.Warning(e);
                ShowErrorMessage.Invoke(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the credentials for later Tweetinvi calls, then returns the account's display name,
        /// or null on failure.
        /// </summary>
        private string GetUserName(ITwitterCredentials userCredentials)
        {
            try
            {
                Auth.SetCredentials(userCredentials);
                var authentificatedUser = Tweetinvi.User.GetAuthenticatedUser(userCredentials, null);

                return authentificatedUser?.Name;
            }
            catch (Exception e)
            {
                Log.Warning(e);
                ShowErrorMessage.Invoke(e.Message);
            }

            return null;
        }

        private byte[] ImageSourceToBytes(BitmapEncoder encoder, ImageSource imageSource)
        {
            byte[] returnValue = null;

            // Anything that is not a BitmapSource, including null, yields null bytes.
            if (imageSource is BitmapSource bitmapSource)
            {
                encoder.Frames.Add(BitmapFrame.Create(bitmapSource));

                using (var memoryStream = new MemoryStream())
                {
                    encoder.Save(memoryStream);
                    returnValue = memoryStream.ToArray();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// For "...?oauth_token=abc&amp;oauth_verifier=xyz", the '&amp;' split gives
        /// "oauth_verifier=xyz", which is returned as "xyz". A URI without oauth_verifier returns
        /// null.
        /// </summary>
        private string TryParseOAuth(Uri resultUri)
        {
            if (resultUri == null || !resultUri.ToString().Contains("oauth_verifier"))
            {
                return null;
            }

            var split = resultUri.AbsoluteUri.Split('&');

            if (split != null)
            {
                var c = split.Where(x => x.Contains("oauth_verifier=")).FirstOrDefault();

                if (!string.IsNullOrEmpty(c))
                {
                    return c.Replace("oauth_verifier=", "");
                }
            }

            return null;
        }

        private void RaiseShowErrorMessage(string message)
        {
            ShowErrorMessage?.Invoke(message);
        }

        private void Init()
        {
            // Two groups of application IDs map to two key pairs, and any other ID leaves both
            // fields null.
            switch (ApplicationHelper.Instance.AppInfo.ApplicationID)
            {
                case ApplicationIDEnum.Sydalin3:
                case ApplicationIDEnum.Sydalin4:
                    _appId = "YOUR_TWITTER_APP_ID";
                    _appSecret = "YOUR_TWITTER_APP_SECRET";
                    break;
                case ApplicationIDEnum.SydalinFlex:
                case ApplicationIDEnum.SydalinBusiness:
                case ApplicationIDEnum.SydalinPhotoshopPlugin:
                    _appId = "YOUR_TWITTER_SECOND_APP_ID";
                    _appSecret = "YOUR_TWITTER_SECOND_APP_SECRET";
                    break;
            }
        }
    }
}
