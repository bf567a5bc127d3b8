namespace Common.Infrastructure.ApplicationEnvironment
{
    /// <summary>
    /// Interface IPathsProvider
    /// </summary>
    public interface IPathsProvider
    {
        /// <summary>
        /// Gets the name of the resources directory.
        /// </summary>
        /// <value>The name of the resources directory.</value>
        string ResourcesDirectoryName { get; }

        /// <summary>
        /// Gets the history step extension.
        /// </summary>
        /// <value>The history step extension.</value>
        string HistoryStepExtension { get; }
        
        /// <summary>
        /// Gets the resources backup extension.
        /// </summary>
        /// <value>The resources backup extension.</value>
        string ResourcesBackupExtension { get; }

        /// <summary>
        /// Gets the states backup extension.
        /// </summary>
        /// <value>The states backup extension.</value>
        string StatesBackupExtension { get; }
        
        /// <summary>
        /// Gets the sydalin backup extension.
        /// </summary>
        /// <value>The sydalin backup extension.</value>
        string SydalinBackupExtension { get; }
        
        /// <summary>
        /// Gets the application settings folder.
        /// </summary>
        /// <returns>System.String.</returns>
        string GetAppSettingsFolder();

        /// <summary>
        /// Gets the workspaces folder path.
        /// </summary>
        /// <returns>System.String.</returns>
        string GetWorkspacesFolderPath();

        /// <summary>
        /// Gets the user presets path.
        /// </summary>
        /// <returns>System.String.</returns>
        string GetUserPresetsPath();

        /// <summary>
        /// Gets the external presets path.
        /// </summary>
        /// <returns>System.String.</returns>
        string GetExternalPresetsPath();

        /// <summary>
        /// Gets the name of the application data folder.
        /// </summary>
        /// <returns>System.String.</returns>
        string GetApplicationDataFolderName();
        
        /// <summary>
        /// Gets the system application data folder path.
        /// </summary>
        /// <returns>System.String.</returns>
        string GetSystemAppDataFolderPath();

        /// <summary>
        /// Gets the performance output file path.
        /// </summary>
        /// <returns>System.String.</returns>
        string GetPerformanceOutputFilePath();

        /// <summary>
        /// Gets the pictures folder path.
        /// </summary>
        /// <returns>System.String.</returns>
        string GetPicturesFolderPath();

        /// <summary>
        /// Gets the temporary directories.
        /// </summary>
        /// <returns>System.String[].</returns>
        string[] GetTempDirectories();

        /// <summary>
        /// Gets the cache folder path.
        /// </summary>
        /// <returns>System.String.</returns>
        string GetCacheFolderPath();

        /// <summary>
        /// Gets the standard workspaces folder path.
        /// </summary>
        /// <returns>System.String.</returns>
        string GetStandardWorkspacesFolderPath();
    }
}
