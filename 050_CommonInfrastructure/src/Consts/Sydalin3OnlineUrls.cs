/*
 * Supplies the full link set that IOnlineUrls requires, on top of the shared base links, as fixed
 * strings. Most members are virtual so that a subclass can repoint them. The derived class that
 * follows overrides the update server, the installer name and three load-image links, and inherits
 * the rest. BuyFromPlugin and Upgrade are not virtual, so no subclass can change them.
 */
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Consts
{
    /// <summary>
    /// The base imageEditor urls.
    /// </summary>
    public class Sydalin3OnlineUrls : OnlineUrlsBase, IOnlineUrls
    {
        /// <summary>
        /// Gets url for update files.
        /// </summary>
        public virtual string UpdateServer => "https://sydalin3win.vendor.example/";

        /// <summary>
        /// This is only a file name, with no server part.
        /// </summary>
        public virtual string UpdateInstaller => "Sydalin_Setup.exe";

        public virtual string LoadImageTutorial => "http://fx.vendor.example/Da";

        public virtual string LoadImageUserGuide => "http://fx.vendor.example/Da?c_url=1";

        /// <summary>
        /// Empty, so this class gives callers no link for this entry unless a subclass overrides
        /// it.
        /// </summary>
        public virtual string GetNewSkyImages => string.Empty;

        public virtual string LoadImageMorePresets => "http://fx.vendor.example/Da?c_url=2";

        public virtual string Buy => "http://fx.vendor.example/De";

        public string BuyFromPlugin => "http://fx.vendor.example/CG";

        public virtual string OnFirstTrial => "http://fx.vendor.example/De?c_url=1";

        public virtual string OnActivated => "http://fx.vendor.example/De?c_url=2";

        /// <summary>
        /// The string ends right after the parameter name, so the link is complete only once a
        /// value is appended.
        /// </summary>
        public virtual string Purchase => "https://vendor.example/l/sydalin-checkout-build?uid=";

        public string Upgrade => "https://vendor.example/sydalin-discount?product=sydalin_2018_main_win_imageedit_buy";

        public virtual string GetMorePresets => "http://fx.vendor.example/Dc";

        public virtual string GetLutFiles => "http://fx.vendor.example/Dq";

        public virtual string MenuAccountLogIn  => "http://fx.vendor.example/Dk";

        public virtual string MenuAccountQuickAccess  => "http://fx.vendor.example/Dk?c_url=1";

        public virtual string MenuAccountMySoftware  => "http://fx.vendor.example/Dk?c_url=2";

        public virtual string MenuAccountPhotoContests  => "http://fx.vendor.example/Dk?c_url=3";

        public virtual string MenuAccountExclusiveVideos  => "http://fx.vendor.example/Dk?c_url=4";

        public virtual string MenuAccountContactEvderia  => "http://fx.vendor.example/Cd?c_url=5";

        public virtual string MenuHelpUserGuide  => "http://fx.vendor.example/Di";

        public virtual string MenuHelpVideoTutorials  => "http://fx.vendor.example/Di?c_url=1";

        public virtual string MenuHelpEvderiaBlog  => "http://fx.vendor.example/Di?c_url=2";

        /// <summary>
        /// Virtual like the other account entries, so the derived class could repoint it; that
        /// class keeps this value.
        /// </summary>
        public virtual string MenuAccountUserDevices => "http://fx.vendor.example/Ec";
    }
}
