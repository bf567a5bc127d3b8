namespace Installer.DataModels
{
    using Installer.Enums;

    /// <summary>
    /// The product the setup installs.
    /// </summary>
    public class InstallerCustomDataModel
    {
        public string ApplicationName { get; set; }

        public string ManufacturerName { get; set; }

        public BundleIdEnum BundleId { get; set; }

        /// <summary>
        /// File extensions that open with the program, each with its leading dot.
        /// </summary>
        public string[] Extensions { get; set; }
    }
}
