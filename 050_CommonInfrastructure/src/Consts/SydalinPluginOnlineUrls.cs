/*
 * Provides a second complete IOnlineUrls link set that derives straight from the shared base
 * rather than from the other full link class, so it defines every member itself. None of its
 * members are virtual, so a subclass could only hide them, not override them. Purchase stops right
 * after its query parameter name and needs a value appended, and GetNewSkyImages is empty.
 */
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Consts
{
    /// <summary>
    /// The plugin urls
    /// </summary>
    public class SydalinPluginOnlineUrls : OnlineUrlsBase, IOnlineUrls
    {
        /// <inheritdoc/>
        public string Buy => "http://fx.vendor.example/DF";

        /// <inheritdoc/>
        public string GetLutFiles => "http://fx.vendor.example/DN";

        /// <inheritdoc/>
        public string GetMorePresets => "http://fx.vendor.example/DC";

        /// <inheritdoc/>
        public string GetNewSkyImages => string.Empty;

        /// <inheritdoc/>
        public string LoadImageMorePresets => "http://fx.vendor.example/DB?c_url=2";

        /// <inheritdoc/>
        public string LoadImageTutorial => "http://fx.vendor.example/DB";

        /// <inheritdoc/>
        public string LoadImageUserGuide => "http://fx.vendor.example/DB?c_url=1";

        /// <inheritdoc/>
        public string MenuAccountContactEvderia => "http://fx.vendor.example/DJ?c_url=5";

        /// <inheritdoc/>
        public string MenuAccountExclusiveVideos => "http://fx.vendor.example/DJ?c_url=4";

        /// <inheritdoc/>
        public string MenuAccountLogIn => "http://fx.vendor.example/DJ";

        /// <inheritdoc/>
        public string MenuAccountMySoftware => "http://fx.vendor.example/DJ?c_url=2";

        /// <inheritdoc/>
        public string MenuAccountPhotoContests => "http://fx.vendor.example/DJ?c_url=3";

        /// <inheritdoc/>
        public string MenuAccountQuickAccess => "http://fx.vendor.example/DJ?c_url=1";

        /// <inheritdoc/>
        public string MenuHelpEvderiaBlog => "http://fx.vendor.example/DH?c_url=2";

        /// <inheritdoc/>
        public string MenuHelpUserGuide => "http://fx.vendor.example/DH";

        /// <inheritdoc/>
        public string MenuHelpVideoTutorials => "http://fx.vendor.example/DH?c_url=1";

        /// <inheritdoc/>
        public string OnActivated => "http://fx.vendor.example/DF?c_url=2";

        /// <inheritdoc/>
        public string OnFirstTrial => "http://fx.vendor.example/DF?c_url=1";

        /// <inheritdoc/>
        public string Purchase => "https://vendor.example/splash/buy/sydalin-flex-in-app-win?uid=";

        /// <inheritdoc/>
        public string UpdateInstaller => "SydalinFlex_Setup.exe";

        /// <inheritdoc/>
        public string UpdateServer => "https://sydalinflexwin.update.vendor.example";

        /// <inheritdoc/>
        public string Upgrade => "https://vendor.example/sydalin-discount?product=sydalin_2018_main_win_imageedit_buy";

        /// <summary>
        /// Same string as the other full link set's BuyFromPlugin, but defined again here because
        /// this class does not inherit from that one, so changing one leaves the other as it was.
        /// </summary>
        public string BuyFromPlugin => "http://fx.vendor.example/CG";

        /// <summary>
        /// Also defined again rather than inherited; it matches the other full set's
        /// MenuAccountUserDevices value, and the two must be edited separately to stay equal.
        /// </summary>
        public string MenuAccountUserDevices => "http://fx.vendor.example/Ec";
    }
}
