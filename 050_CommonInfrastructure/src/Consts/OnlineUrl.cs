namespace Common.Infrastructure.Consts
{
	/// <summary>
	/// The online urls 
	/// </summary>
	static class OnlineUrl
	{
		#region Build-in links and redirects
		/// <summary>
		/// The buy aurora link
		/// </summary>
		public const string BuyAurora = "http://fx.legacy-vendor.example/CM";
		/// <summary>
		/// The buy sydalin link
		/// </summary>
		public const string BuySydalin = "http://fx.legacy-vendor.example/De";
		/// <summary>
		/// The partner buy aurora link
		/// </summary>
		public const string TreyRatcliffBuyAurora = "http://fx.legacy-vendor.example/CT";
		/// <summary>
		/// The buy photoshop plugin link'
		/// </summary>
		public const string BuyAuroraFromPlugin = "http://fx.legacy-vendor.example/Cf";
		/// <summary>
        /// The buy photoshop plugin link
        /// </summary>
        public const string BuySydalinFromPlugin = "http://fx.legacy-vendor.example/CG";
		/// <summary>
		/// The buy photoshop plugin and go back to tutorial page link'
		/// </summary>
		public const string BuyPhotolemur3FromPlugin = "http://fx.legacy-vendor.example/CG?c_url=1";

		/// <summary>
		/// The on first trial auroralink
		/// </summary>
		public const string OnFirstTrialAurora = "http://fx.legacy-vendor.example/CM?c_url=1";
		/// <summary>
		/// The on first trial sydalin link
		/// </summary>
		public const string OnFirstTrialSydalin = "http://fx.legacy-vendor.example/De?c_url=1";
		/// <summary>
		/// The partner on first trial aurora link
		/// </summary>
		public const string TreyRatcliffOnFirstTrialAurora = "http://fx.legacy-vendor.example/CT?c_url=1";

		/// <summary>
		/// The on activated auroralink
		/// </summary>
		public const string OnActivatedAurora = "http://fx.legacy-vendor.example/CM?c_url=2";
		/// <summary>
		/// The on activated sydalin link
		/// </summary>
		public const string OnActivatedSydalin = "http://fx.legacy-vendor.example/De?c_url=2";
		/// <summary>
		/// The partner on activated aurora link
		/// </summary>
		public const string TreyRatcliffOnActivatedAurora = "http://fx.legacy-vendor.example/CT?c_url=2";

		/// <summary>
		/// The statistic events link
		/// </summary>
		public const string StatisticEvents = "https://stats-api.vendor.example/app/events";
		/// <summary>
		/// The hardware statistic link
		/// </summary>
		public const string StatisticOnHardware = "https://stats-api.vendor.example/app/hardware";
		/// <summary>
		/// The statistic on first trial link
		/// </summary>
		public const string StatisticOnFirstTrial = "https://stats-api.vendor.example/app/trial/start";
		/// <summary>
		/// The statistic on activation link
		/// </summary>
		public const string StatisticOnActivation = "https://stats-api.vendor.example/app/trial/activate";
		#endregion

		#region Menu
		/// <summary>
		/// The purchase aurora link
		/// </summary>
		public const string PurchaseAurora = "https://vendor.example/splash/buy/aurora-hdr-2019-windows-in-app-bundle?uid=";
		/// <summary>
		/// The purchase sydalin link
		/// </summary>
		public const string PurchaseSydalin = "https://vendor.example/splash/buy/sydalin-3-in-app-win?uid=";
		/// <summary>
		/// The partner purchase aurora link
		/// </summary>
		public const string TreyRatcliffPurchaseAurora = "http://fx.legacy-vendor.example/CT";
		/// <summary>
		/// The upgrade aurora link
		/// </summary>
		public const string UpgradeAurora = "https://aurorahdr.example/upgrade";
		/// <summary>
		/// The upgrade sydalin link
		/// </summary>
		public const string UpgradeSydalin = "https://legacy-vendor.example/sydalin-discount?product=sydalin_2018_main_win_imageedit_buy";
		#endregion

		#region Updater
		/// <summary>
		/// The update server for aurora
		/// </summary>
		public const string UpdateServerAurora = "http://aurorahdr2019win.update.vendor.example";
		/// <summary>
		/// The update server for aurora express
		/// </summary>
		public const string UpdateServerAuroraExpress = "https://aurorahdr2018express.downloads.example";
		/// <summary>
		/// The update server for sydalin
		/// </summary>
		public const string UpdateServerSydalin = "http://sydalin3win.update.vendor.example";
		/// <summary>
		/// The update server for sydalin express
		/// </summary>
		public const string UpdateServerSydalinExpress = "https://sydalin2018express.downloads.example";

		/// <summary>
		/// The update installer for aurora
		/// </summary>
		public const string UpdateInstallerAurora = "Aurora_Setup.exe";
		/// <summary>
		/// The update installer for aurora express
		/// </summary>
		public const string UpdateInstallerAuroraExpress = "Aurora_Express_Setup.exe";
		/// <summary>
		/// The update installer for sydalin
		/// </summary>
		public const string UpdateInstallerSydalin = "Sydalin_Setup.exe";
		/// <summary>
		/// The update installer for sydalin express
		/// </summary>
		public const string UpdateInstallerSydalinExpress = "Sydalin_Express_Setup.exe";
		#endregion

		#region Additional tabs content
		/// <summary>
		/// The aurora load more presets link 
		/// </summary>
		public const string GetMorePresetsAurora = "http://fx.legacy-vendor.example/CK";
		/// <summary>
		/// The sydalin load more presets link 
		/// </summary>
		public const string GetMorePresetsSydalin = "http://fx.legacy-vendor.example/Dc";

		/// <summary>
		/// The aurora load lut files link 
		/// </summary>
		public const string GetLutFilesAurora = "http://fx.legacy-vendor.example/D7";
		/// <summary>
		/// The sydalin load lut files link 
		/// </summary>
		public const string GetLutFilesSydalin = "http://fx.legacy-vendor.example/Dq";
		#endregion

		#region Footer
		/// <summary>
		/// The company site link
		/// </summary>
		public const string EvderiaCom = "https://vendor.example/";
		#endregion
		
		#region Upgrade from Express to full
		/// <summary>
		/// The upgrade aurora from express link
		/// </summary>
		public const string UpgradeAuroraFromExpress = "http://fx.legacy-vendor.example/CV";
		#endregion

        #region Instruction in the start window

        /// <summary>
        /// The link to the video tutorials of the Load image page for Aurora application
        /// </summary>
        public const string LoadImageTutorialAurora = "http://fx.legacy-vendor.example/CH";

        /// <summary>
        /// The link to the video tutorials of the Load image page for Sydalin application
        /// </summary>
        public const string LoadImageTutorialSydalin = "http://fx.legacy-vendor.example/Da";

        /// <summary>
        /// The link to the video tutorials of the Load image page for Sydalin Express application
        /// </summary>
        public const string LoadImageTutorialSydalinExpress = "http://fx.legacy-vendor.example/Cr";

        /// <summary>
        /// The link to the user guide of the Load image page for Aurora application
        /// </summary>
        public const string LoadImageUserGuideAurora = "http://fx.legacy-vendor.example/CH?c_url=1";

        /// <summary>
        /// The link to the user guide of the Load image page for Sydalin application
        /// </summary>
        public const string LoadImageUserGuideSydalin = "http://fx.legacy-vendor.example/Da?c_url=1";

        /// <summary>
        /// The link to the user guide of the Load image page for Sydalin Express application
        /// </summary>
        public const string LoadImageUserGuideSydalinExpress = "http://fx.legacy-vendor.example/Cr?c_url=1";

        /// <summary>
        /// The link to more presets of the Load image page for Aurora application
        /// </summary>
        public const string LoadImageMorePresetsAurora = "http://fx.legacy-vendor.example/CH?c_url=2";

        /// <summary>
        /// The link to more presets of the Load image page for Sydalin application
        /// </summary>
        public const string LoadImageMorePresetsSydalin = "http://fx.legacy-vendor.example/Da?c_url=2";

        /// <summary>
        /// The link to more presets of the Load image page for Sydalin Express application
        /// </summary>
        public const string LoadImageMorePresetsSydalinExpress = "http://fx.legacy-vendor.example/Cr?c_url=2";

        /// <summary>
        /// The link for buying Sydalin from Sydalin Hub - Learn How Page
        /// </summary>
        public const string LoadImageSydalinInAurora = "http://fx.legacy-vendor.example/BJ?c_url=3";

        /// <summary>
        /// The link for buying Aurora from Sydalin Hub - Learn How Page
        /// </summary>
        public const string LoadImageAuroraInSydalin = "http://fx.legacy-vendor.example/Da?c_url=3";

        /// <summary>
        /// The link for buying Photolemur from Sydalin Hub - Learn How Page
        /// </summary>
        public const string LoadImagePhotolemurInSydalin = "http://fx.legacy-vendor.example/Cr?c_url=3";

        #endregion

        #region Header

        /// <summary>
        /// The link of the Log In page for the Accounnt menu on the Aurora application header
        /// </summary>
        public const string MenuAccountLogInAurora = "http://fx.legacy-vendor.example/BW";

        /// <summary>
        ///  The link of the Log In page for the Account menu on the Sydalin application header
        /// </summary>
        public const string MenuAccountLogInSydalin = "http://fx.legacy-vendor.example/Cd";

        /// <summary>
        ///  The link of the Quick Access to page for the \Account menu on the Aurora application header
        /// </summary>
        public const string MenuAccountQuickAccessAurora = "http://fx.legacy-vendor.example/CQ?c_url=1";

        /// <summary>
        ///  The link of the Quick Access to page for the \Account menu on the Sydalin application header
        /// </summary>
        public const string MenuAccountQuickAccessSydalin = "http://fx.legacy-vendor.example/Cd?c_url=1";

        /// <summary>
        ///  The link of the My Software page for the \Account menu on the Aurora application header
        /// </summary>
        public const string MenuAccountMySoftwareAurora = "http://fx.legacy-vendor.example/CQ?c_url=2";

        /// <summary>
        ///  The link of the My Software page for the \Account menu on the Sydalin application header
        /// </summary>
        public const string MenuAccountMySoftwareSydalin = "http://fx.legacy-vendor.example/Cd?c_url=2";

        /// <summary>
        ///  The link of the Photo Contests page for the Account menu on the Aurora application header
        /// </summary>
        public const string MenuAccountPhotoContestsAurora = "http://fx.legacy-vendor.example/CQ?c_url=3";

        /// <summary>
        ///  The link of the Photo Contests page for the Account menu on the Sydalin application header
        /// </summary>
        public const string MenuAccountPhotoContestsSydalin = "http://fx.legacy-vendor.example/Cd?c_url=3";

        /// <summary>
        ///  The link of the Exclusive Videos page for the Account menu on the Aurora application header
        /// </summary>
        public const string MenuAccountExclusiveVideosAurora = "http://fx.legacy-vendor.example/CQ?c_url=4";

        /// <summary>
        ///  The link of the Exclusive Videos page for the Account menu on the Sydalin application header
        /// </summary>
        public const string MenuAccountExclusiveVideosSydalin = "http://fx.legacy-vendor.example/Cd?c_url=4";

        /// <summary>
        ///  The link of the Contact page for the Account menu on the Aurora application header
        /// </summary>
        public const string MenuAccountContactEvderiaAurora = "http://fx.legacy-vendor.example/CQ?c_url=5";

        /// <summary>
        ///  The link of the Contact page for the Account menu on the Sydalin application header
        /// </summary>
        public const string MenuAccountContactEvderiaSydalin = "http://fx.legacy-vendor.example/Cd?c_url=5";

        /// <summary>
        ///  The link of the User Guide page for the Help menu on the Aurora application header
        /// </summary>
        public const string MenuHelpUserGuideAurora = "http://fx.legacy-vendor.example/CN";

        /// <summary>
        ///  The link of the User Guide page for the Help menu on the Sydalin application header
        /// </summary>
        public const string MenuHelpUserGuideSydalin = "http://fx.legacy-vendor.example/Cb";

        /// <summary>
        ///  The link of the Video Tutorials page for the Help menu on the Aurora application header
        /// </summary>
        public const string MenuHelpVideoTutorialsAurora = "http://fx.legacy-vendor.example/CN?c_url=1";

        /// <summary>
        ///  The link of the Video Tutorials page for the Help menu on the Sydalin application header
        /// </summary>
        public const string MenuHelpVideoTutorialsSydalin = "http://fx.legacy-vendor.example/Cb?c_url=1";

        /// <summary>
        ///  The link of the Blog page for the Help menu on the Aurora application header
        /// </summary>
        public const string MenuHelpEvderiaBlogAurora = "http://fx.legacy-vendor.example/CN?c_url=2";

        /// <summary>
        ///  The link of the Blog page for the Help menu on the Sydalin application header
        /// </summary>
        public const string MenuHelpEvderiaBlogSydalin = "http://fx.legacy-vendor.example/Cb?c_url=2";

        #endregion

    }
}
