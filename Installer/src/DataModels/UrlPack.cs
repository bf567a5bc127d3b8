namespace Installer.DataModels
{
    /// <summary>
    /// The web addresses the setup uses, one pack per region.
    /// </summary>
    public class UrlPack
    {
        public UrlInstaller Installer { get; set; }

        public UrlAnalytics Analytics { get; set; }

        public UrlRegistry Registry { get; set; }

        /// <summary>
        /// Where the app-install information (an XML with the version) is read from.
        /// </summary>
        public class UrlInstaller
        {
            public string AppInstallInfo { get; set; }

            public string AppInstallInfoLocal { get; set; }
        }

        public class UrlAnalytics
        {
            public string EmailEvent { get; set; }

            public string InstallerEvents { get; set; }

            public string StatisticsEvents { get; set; }

            public string HardwareEvents { get; set; }
        }

        /// <summary>
        /// Links written into the program's entry in the list of installed programs.
        /// </summary>
        public class UrlRegistry
        {
            public string HelpLink { get; set; }

            public string InfoAbout { get; set; }

            public string UpdateInfo { get; set; }
        }
    }
}
