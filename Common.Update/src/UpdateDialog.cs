using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;

namespace Common.Update
{
    /// <summary>
    /// Checks the edition's update server for a newer version (AppInstallInfo.xml, the file the
    /// setup reads, with its Version element) and offers the installer for download. The start
    /// checks silently: only a newer version is told; the Help menu's check tells every outcome.
    /// </summary>
    public static class UpdateDialog
    {
        private const string AppInstallInfoFileName = "AppInstallInfo.xml";

        public static async void Show(bool isSilent)
        {
            Version latestVersion = await Task.Run(() => ReadLatestVersion()).ConfigureAwait(true);
            Version currentVersion = ApplicationHelper.Instance.AppInfo.AppVersion;
            string caption = "Check for Updates".Translate();

            if (latestVersion == null)
            {
                if (!isSilent)
                {
                    CustomMessageBox.CustomMessageBox.ShowDialog(new MessageBoxInfo("Can't check for updates. Please check your internet connection.".Translate(), caption));
                }
            }
            else if (latestVersion > currentVersion)
            {
                string text = "A new version of <AppName> is available: {0}. Download it now?".Translate().Replace("{0}", latestVersion.ToString(3));
                if (CustomMessageBox.CustomMessageBox.ShowDialog(new MessageBoxInfo(text, caption, MessageBoxButton.YesNo)) == MessageBoxResult.Yes)
                {
                    UrlManager.Instance.OpenUrl(GetServerAddress() + UrlManager.Instance.GetFileInstaller());
                }
            }
            else if (!isSilent)
            {
                CustomMessageBox.CustomMessageBox.ShowDialog(new MessageBoxInfo("You have the latest version of <AppName>.".Translate(), caption));
            }
        }

        /// <summary>
        /// Null when the server cannot be reached or its answer holds no version.
        /// </summary>
        private static Version ReadLatestVersion()
        {
            try
            {
                using (var client = new WebClient())
                {
                    string version = XDocument.Parse(client.DownloadString(GetServerAddress() + AppInstallInfoFileName)).Root?.Element("Version")?.Value;
                    return Version.TryParse(version, out Version result) ? result : null;
                }
            }
            catch (Exception e) when (e is WebException || e is XmlException || e is NotSupportedException)
            {
                Log.Warning(e);
                return null;
            }
        }

        /// <summary>
        /// The server's address ends with a slash, as the file names are put after it.
        /// </summary>
        private static string GetServerAddress()
        {
            string server = UrlManager.Instance.GetUrlUpdateServer();
            return server.EndsWith("/", StringComparison.Ordinal) ? server : server + "/";
        }
    }
}
