namespace Installer.Models
{
    using System;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Linq;
    using Installer.DataModels;
    using Installer.Enums;
    using Installer.Helpers;

    /// <summary>
    /// The steps of the setup, shared by every view model: the licence, the install folder, the
    /// copying of the program and the last screen. The setup started with "/uninstall" removes the
    /// program instead.
    /// </summary>
    public class InstallerModel
    {
        private const string UninstallArgument = "/uninstall";
        private const string PayloadFolderName = "Payload";

        public InstallerModel()
        {
            this.IsUninstall = Environment.GetCommandLineArgs().Contains(UninstallArgument);
            this.PayloadFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PayloadFolderName);
        }

        public event EventHandler StepChanged;

        public event EventHandler ProgressChanged;

        public InstallerStepEnum Step { get; private set; }

        public string UserName { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// The user agreed on the last screen to have the e-mail sent.
        /// </summary>
        public bool IsAgreement { get; set; }

        public bool IsLicenseAccepted { get; private set; }

        public string InstallFolderPath { get; set; }

        /// <summary>
        /// The program's files to install: the folder "Payload" next to the setup.
        /// </summary>
        public string PayloadFolderPath { get; set; }

        /// <summary>
        /// The version named by the app-install information; null when it could not be read.
        /// </summary>
        public string AppVersion { get; private set; }

        /// <summary>
        /// Share of the work done, 0 to 100.
        /// </summary>
        public double Progress { get; private set; }

        public bool IsError { get; private set; }

        public bool IsUninstall { get; private set; }

        /// <summary>
        /// Goes on to the folder step, with the program's folder under Program Files chosen.
        /// </summary>
        public void AcceptLicense()
        {
            var customData = IoCContainer.Resolve<InstallerCustomDataModel>();
            this.IsLicenseAccepted = true;
            this.InstallFolderPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                customData.ManufacturerName,
                customData.ApplicationName);
            this.SetStep(InstallerStepEnum.Select);
        }

        public void DeclineLicense()
        {
            this.IsLicenseAccepted = false;
            this.SetStep(InstallerStepEnum.Exit);
        }

        /// <summary>
        /// Copies the payload into the install folder and, on Windows, registers the file
        /// extensions and the uninstall entry. Runs off the UI thread.
        /// </summary>
        public void Install()
        {
            var customData = IoCContainer.Resolve<InstallerCustomDataModel>();
            this.SetStep(InstallerStepEnum.Progress);
            this.AppVersion = this.ReadAppVersion();
            try
            {
                string payloadPath = Path.GetFullPath(this.PayloadFolderPath).TrimEnd(Path.DirectorySeparatorChar);
                string[] files = Directory.GetFiles(payloadPath, "*", SearchOption.AllDirectories);
                for (int i = 0; i < files.Length; i++)
                {
                    string target = Path.Combine(this.InstallFolderPath, files[i].Substring(payloadPath.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(files[i], target, true);
                    this.SetProgress(100.0 * (i + 1) / files.Length);
                }

                if (RegistryHelper.IsAvailable)
                {
                    string programPath = Path.Combine(this.InstallFolderPath, customData.ApplicationName.Replace(" ", string.Empty) + ".exe");
                    string uninstallCommand = $"\"{Assembly.GetEntryAssembly().Location}\" {UninstallArgument}";
                    RegistryHelper.RegisterExtensions(customData, programPath);
                    RegistryHelper.RegisterUninstall(customData, IoCContainer.Resolve<UrlPack>(), this.InstallFolderPath, this.AppVersion, uninstallCommand);
                }

                this.IsError = false;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                this.IsError = true;
            }

            this.SetStep(InstallerStepEnum.Complete);
        }

        /// <summary>
        /// Removes the program's folder and, on Windows, its registry entries.
        /// </summary>
        public void Uninstall()
        {
            var customData = IoCContainer.Resolve<InstallerCustomDataModel>();
            this.IsUninstall = true;
            this.SetStep(InstallerStepEnum.Progress);
            try
            {
                if (RegistryHelper.IsAvailable)
                {
                    this.InstallFolderPath = RegistryHelper.GetInstallLocation(customData) ?? this.InstallFolderPath;
                    RegistryHelper.Unregister(customData);
                }

                Directory.Delete(this.InstallFolderPath, true);
                this.IsError = false;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                this.IsError = true;
            }

            this.SetProgress(100);
            this.SetStep(InstallerStepEnum.Complete);
        }

        /// <summary>
        /// Ends the setup; the e-mail goes to the e-mail address of the analytics when this build
        /// asks for it and the user agreed.
        /// </summary>
        public void Finish()
        {
            if (IoCContainer.Resolve<InstallerSettingsDataModel>().IsEmail && this.IsAgreement)
            {
                this.SendEmail();
            }

            this.SetStep(InstallerStepEnum.Exit);
        }

        private void SendEmail()
        {
            var customData = IoCContainer.Resolve<InstallerCustomDataModel>();
            var urls = IoCContainer.Resolve<UrlPack>();
            try
            {
                using (var client = new WebClient())
                {
                    client.UploadValues(urls.Analytics.EmailEvent, new NameValueCollection
                    {
                        { "email", this.Email },
                        { "name", this.UserName },
                        { "bundle_id", customData.BundleId.ToString() }
                    });
                }
            }
            catch (WebException)
            {
                // The setup ends the same way when the address cannot be reached.
            }
        }

        private string ReadAppVersion()
        {
            var settings = IoCContainer.Resolve<InstallerSettingsDataModel>();
            var urls = IoCContainer.Resolve<UrlPack>();
            string address = settings.AppInstallInfo
                ?? (settings.IsBetaTest ? urls.Installer.AppInstallInfoLocal : urls.Installer.AppInstallInfo);
            try
            {
                using (var client = new WebClient())
                {
                    return XDocument.Parse(client.DownloadString(address)).Root.Element("Version")?.Value;
                }
            }
            catch (Exception e) when (e is WebException || e is XmlException)
            {
                // Without the information the install goes on; the uninstall entry shows no version.
                return null;
            }
        }

        private void SetProgress(double progress)
        {
            this.Progress = progress;
            this.ProgressChanged?.Invoke(this, EventArgs.Empty);
        }

        private void SetStep(InstallerStepEnum step)
        {
            this.Step = step;
            this.StepChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
