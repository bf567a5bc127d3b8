using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Logics.Loggers;
using Common.TabMenu.Helper;
using Facebook;

namespace Common.TabMenu.Models
{
    /// <summary>
    /// Facebook sign-in in the share window's browser and posting the image with a message; the
    /// access token is kept in the share storage for the next time.
    /// </summary>
    public class FacebookShareModel
    {
        public const string RedirectURL = "https://www.facebook.com/connect/login_success.html";
        private const string LoginUrlFormat = "https://www.facebook.com/dialog/oauth?client_id={0}&redirect_uri={1}&response_type=token&scope=publish_actions";
        private const string LogOutUrlFormat = "https://www.facebook.com/logout.php?next={0}&access_token={1}";

        private const string AppId = "YOUR_FACEBOOK_APP_ID";

        public Uri GetLoginUrl()
        {
            return new Uri(string.Format(LoginUrlFormat, AppId, Uri.EscapeDataString(RedirectURL)));
        }

        /// <summary>
        /// Signing out also forgets the kept token.
        /// </summary>
        public Uri GetLogOutUrl(string accessToken)
        {
            ShareStorage.SaveAccessTokenFacebook(string.Empty);
            return new Uri(string.Format(LogOutUrlFormat, Uri.EscapeDataString(RedirectURL), accessToken));
        }

        public string LoadAccessToken()
        {
            return ShareStorage.LoadAccessTokenFacebook();
        }

        /// <summary>
        /// The sign-in's outcome from the page Facebook sends the browser back to; null for any
        /// other page.
        /// </summary>
        public FacebookOAuthResult ParseOAuthResult(Uri resultUri)
        {
            if (resultUri == null || !resultUri.AbsoluteUri.StartsWith(RedirectURL, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            var parameters = (resultUri.Fragment.TrimStart('#') + "&" + resultUri.Query.TrimStart('?'))
                .Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Split(new[] { '=' }, 2))
                .Where(x => x.Length == 2)
                .GroupBy(x => x[0])
                .ToDictionary(x => x.Key, x => Uri.UnescapeDataString(x.First()[1].Replace('+', ' ')));

            parameters.TryGetValue("access_token", out var accessToken);
            parameters.TryGetValue("error", out var error);
            parameters.TryGetValue("error_description", out var errorDescription);
            return new FacebookOAuthResult(accessToken, error, errorDescription);
        }

        public string GetAccessToken(FacebookOAuthResult oauthResult)
        {
            ShareStorage.SaveAccessTokenFacebook(oauthResult.AccessToken);
            return oauthResult.AccessToken;
        }

        /// <summary>
        /// Null when Facebook does not answer with the signed-in user.
        /// </summary>
        public string GetUserName(string accessToken)
        {
            try
            {
                var user = new FacebookClient(accessToken).Get("me") as IDictionary<string, object>;
                return user != null && user.TryGetValue("name", out var name) ? name as string : null;
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }

            return null;
        }

        /// <summary>
        /// Null on success, otherwise the error to show.
        /// </summary>
        public string SharePhoto(string accessToken, string message, BitmapSource image)
        {
            try
            {
                var encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                using (var stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    new FacebookClient(accessToken).Post("me/photos", new Dictionary<string, object>
                    {
                        { "message", message },
                        { "source", stream.ToArray() },
                    });
                }
            }
            catch (Exception e)
            {
                Log.Warning(e);
                return e.Message;
            }

            return null;
        }
    }
}
