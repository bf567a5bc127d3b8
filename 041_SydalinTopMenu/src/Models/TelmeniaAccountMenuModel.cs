/*
 * Opens account-related web pages. Each method asks the shared UrlManager for one address and
 * passes it to OpenUrl; no state is kept.
 */
using Common.Infrastructure.Logics;
using Sydalin.About.Models;
using Prism.Events;
using Common.Infrastructure.Enums;

namespace Sydalin.TopMenu.Models
{
    public class TelmeniaAccountMenuModel
    {
        public void LogIn()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlMenuAccountLogIn());
        }

        public void QuickAccess()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlMenuAccountQuickAccess());
        }

        public void MySoftware()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlMenuAccountMySoftware());
        }

        public void ReferEarn()
        {
            // The getter name lacks the Url prefix used by the others, but it is used the same
            // way.
            UrlManager.Instance.OpenUrl(UrlManager.Instance.GetMenuHelpReferEarn());
        }

        public void PhotoContests()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlMenuAccountPhotoContests());
        }

        public void ExclusiveVideos()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlMenuAccountExclusiveVideos());
        }

        public void ContactTelmenia()
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.GetUrlMenuAccountContactEvderia());
        }
    }
}
