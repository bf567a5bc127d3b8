namespace Installer.DataModels
{
    using System.Configuration;

    /// <summary>
    /// How this build of the setup behaves.
    /// </summary>
    public class InstallerSettingsDataModel
    {
        /// <summary>
        /// The last screen offers to send the user's e-mail.
        /// </summary>
        public bool IsEmail { get; set; }

        public bool IsPlugin { get; set; }

        public bool IsChinese { get; set; }

        /// <summary>
        /// Beta builds read the install information from the local address of the URL pack.
        /// </summary>
        public bool IsBetaTest { get; set; }

        /// <summary>
        /// Address of the app-install information from the setup's config (appSettings key
        /// "AppInstallInfo"); when set it is used instead of the URL pack's addresses.
        /// </summary>
        public string AppInstallInfo { get; set; } = ConfigurationManager.AppSettings["AppInstallInfo"];
    }
}
