/*
 * Holds a fixed set of product name constants and an immutable record of one application's
 * identity: its display and licensing names, ID, type, bundle, version and default preset group.
 * The constructor takes in every value and also precomputes two version strings, so callers never
 * format the version themselves. The private setters are assigned nowhere else in the class.
 */
using System;

using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Special;

namespace Common.Infrastructure.Logics
{
    public class ApplicationInfo
    {
        /// <summary>
        /// Aurora name
        /// </summary>
        public const string AppNameAurora = "AuroraHDR2019";

        public const string AppNameAuroraExpress = "AuroraHDR2019Express"; // Aurora Express
        public const string AppNameSydalin = "Sydalin3"; // Sydalin
        public const string AppNameSydalin4 = "Sydalin4"; // Sydalin 4
        public const string AppNameSydalinCN = "Sydalin3cn";
        public const string AppNameSydalinExpress = "Sydalin2018Express"; // Sydalin Express
        public const string AppNameSydalinFlex = "SydalinFlex"; // Sydalin flex

        public string AppName { get; private set; }
        public string AppNameLicensing { get; private set; }
        public ApplicationIDEnum ApplicationID { get; private set; }
        public ApplicationTypeEnum ApplicationType { get; private set; }
        public BundleIdEnum BundleId { get; private set; }
        public Version AppVersion { get; private set; }
        public string AppVersionShort { get; private set; }
        public string AppVersionFull { get; private set; }
        public int DefaultPresetGroupId { get; private set; }

        public ApplicationInfo(
            string appName,
            string appNameLicensing,
            ApplicationIDEnum appID,
            ApplicationTypeEnum appType,
            BundleIdEnum bundleId,
            Version appVersion,
            int defaultPresetsGroupId)
        {
            AppName = appName;
            AppNameLicensing = appNameLicensing;
            ApplicationID = appID;
            ApplicationType = appType;
            BundleId = bundleId;
            AppVersion = appVersion;
            AppVersionShort = appVersion.ToString(3);
            AppVersionFull = $"{appVersion.Major}.{appVersion.Minor}.{appVersion.Build} ({appVersion.Revision})";
            DefaultPresetGroupId = defaultPresetsGroupId;
        }
    }
}
