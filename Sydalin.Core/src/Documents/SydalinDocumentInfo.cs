/*
 * Fills a document's bundle details from the running application's info when it is constructed, so
 * each new instance records the program and version current at that moment. The setters allow any
 * value to be replaced afterwards.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Logics;

namespace Sydalin.Core.Documents
{
    /// <summary>
    /// The bundle details a saved document records: the program that writes it and its version.
    /// </summary>
    public class SydalinDocumentInfo : IDocumentInfo
    {
        public SydalinDocumentInfo()
        {
            ApplicationInfo appInfo = ApplicationHelper.Instance.AppInfo;
            // The identifier, the name and the main identifier all take the application name, and
            // DocumentVersion repeats the short version.
            CFBundleIdentifier = appInfo.AppName;
            // A fixed value, not taken from the application info.
            CFBundleInfoDictionaryVersion = "6.0";
            CFBundleName = appInfo.AppName;
            // The package type is left empty.
            CFBundlePackageType = string.Empty;
            CFBundleShortVersionString = appInfo.AppVersionShort;
            CFBundleVersion = appInfo.AppVersionFull;
            MPMainBundleIdentifier = appInfo.AppName;
            DocumentVersion = appInfo.AppVersionShort;
        }

        public string CFBundleIdentifier { get; set; }

        public string CFBundleInfoDictionaryVersion { get; set; }

        public string CFBundleName { get; set; }

        public string CFBundlePackageType { get; set; }

        public string CFBundleShortVersionString { get; set; }

        public string CFBundleVersion { get; set; }

        public string MPMainBundleIdentifier { get; set; }

        public string DocumentVersion { get; set; }
    }
}
