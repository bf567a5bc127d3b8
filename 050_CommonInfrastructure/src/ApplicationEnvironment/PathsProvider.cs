/*
 * Builds the application's file-system locations from a per-user root, which is the system roaming
 * AppData folder joined with the folder name passed to the constructor. Most paths chain through
 * GetAppSettingsFolder and then GetDataFolderPath, so overriding a virtual member moves every path
 * beneath it. One path is taken from the install directory instead, and the profile log path is
 * cached after its first use. Only GetTempDirectories reads the disk; the other members just
 * return strings.
 */
using System;
using System.IO;
using System.Linq;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.ApplicationEnvironment
{
    public class PathsProvider : IPathsProvider
    {
        private string _performanceOutputFilePath;
        private readonly string _appDataFolderName;

        protected const string ProfileLogFileName = "Profile.log";
        protected const string StateSettingsFileName = "StateSettings.xml";
        protected const string DataFolderName = "Data";
        protected const string PluginCacheFolderName = "PluginCache";
        protected const string MiplFolderName = "mipl";
        protected const string BlackListFileName = "black_list.dat";

        public string ResourcesDirectoryName => "resources";
        public string HistoryStepExtension => ".state";

        public const string CacheDocumentsFolderName = "CacheDocuments";
        public string ResourcesBackupExtension => ".resources";
        public string StatesBackupExtension => ".states";
        public string SydalinBackupExtension => ".sydalinBackup";

        private const string LooksFolderName = "Looks";


        private const string UsersFolderName = "Users";
        private const string ExtraFolderName = "Extra";

        private const string WorkspacesFolderName = "Workspaces";

        /// <summary>
        /// The name is stored as given, with no checks, and becomes the last segment of the
        /// settings and cache roots.
        /// </summary>
        public PathsProvider(string appDataFolderName)
        {
            _appDataFolderName = appDataFolderName;
        }

        public virtual string GetAppSettingsFolder()
        {
            return Path.Combine(GetSystemAppDataFolderPath(), GetApplicationDataFolderName());
        }

        public string GetDataFolderPath()
        {
            return Path.Combine(GetAppSettingsFolder(), DataFolderName);
        }

        public string GetWorkspacesFolderPath()
        {
            return Path.Combine(GetDataFolderPath(), WorkspacesFolderName);
        }

        public string GetStandardWorkspacesFolderPath()
        {
            // Resolved against the running application's base directory rather than user AppData,
            // so every user of one install gets the same path.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DataFolderName, WorkspacesFolderName);
        }

        public string GetUserPresetsPath()
        {
            return Path.Combine(GetDataFolderPath(), LooksFolderName, UsersFolderName);
        }

        public string GetExternalPresetsPath()
        {
            return Path.Combine(GetDataFolderPath(), LooksFolderName, ExtraFolderName);
        }

        public virtual string GetApplicationDataFolderName()
        {
            return _appDataFolderName;
        }

        public virtual string GetSystemAppDataFolderPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        public virtual string GetPicturesFolderPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        }

        public string GetPerformanceOutputFilePath()
        {
            var fileName = GetApplicationDataFolderName();
            // Computed once and kept in the field, so later calls return the first result even if
            // the virtual folder methods would now give another value. It combines the two base
            // pieces directly, so overriding GetAppSettingsFolder alone does not change it. For
            // example, AppData root R and folder name App give R\App\Profile.log.
            return _performanceOutputFilePath ?? (_performanceOutputFilePath =
                       Path.Combine(GetSystemAppDataFolderPath(), fileName, ProfileLogFileName));
        }

        public virtual string GetCacheFolderPath()
        {
            // By default this is the same path as GetAppSettingsFolder, but the two are separate
            // virtual members, so a subclass can move either one without the other.
            return Path.Combine(GetSystemAppDataFolderPath(), GetApplicationDataFolderName());
        }

        public virtual string[] GetTempDirectories()
        {
            var cachePath = GetCacheFolderPath();
            string[] excludeFolders = {
                cachePath + "\\" + DataFolderName,
                cachePath + "\\" + MiplFolderName
           };
            // Returns each immediate subfolder of the cache folder except Data and mipl. The
            // exclusion matches exact strings against the full paths that GetDirectories returns:
            // with cache root R, R\Data and R\mipl are dropped and R\Logs is kept. Throws
            // DirectoryNotFoundException if the cache folder is missing.
            return Directory.GetDirectories(cachePath).Except(excludeFolders).ToArray();
        }
    }
}
