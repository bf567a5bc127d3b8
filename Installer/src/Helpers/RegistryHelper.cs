/*
 * Writes the program's file associations under HKEY_CLASSES_ROOT and its uninstall entry under
 * HKEY_LOCAL_MACHINE, reads the install folder back from that entry, and deletes all of these
 * keys. Every key name is built from the custom data: the ProgID from the manufacturer name and
 * the bundle ID, and the uninstall key from the application name. Install and removal must
 * therefore get the same data to reach the same keys.
 */
namespace Installer.Helpers
{
    using System;
    using Installer.DataModels;
    using Microsoft.Win32;

    /// <summary>
    /// Writes and removes the program's file types and its entry in the Windows list of installed
    /// programs.
    /// </summary>
    public static class RegistryHelper
    {
        /// <summary>
        /// The trailing backslash lets the application name be appended directly as the subkey.
        /// </summary>
        private const string UninstallKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\";

        /// <summary>
        /// The registry is only there on Windows.
        /// </summary>
        public static bool IsAvailable => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public static void RegisterExtensions(InstallerCustomDataModel customData, string programPath)
        {
            string progId = GetProgId(customData);
            // CreateSubKey opens the key if it already exists, so the values below overwrite
            // earlier ones.
            using (RegistryKey progIdKey = Registry.ClassesRoot.CreateSubKey(progId))
            {
                // An empty value name sets the key's default value.
                progIdKey.SetValue(string.Empty, customData.ApplicationName);
                using (RegistryKey commandKey = progIdKey.CreateSubKey(@"shell\open\command"))
                {
                    // Both the program path and %1 are quoted so paths with spaces reach the
                    // program as one argument each.
                    commandKey.SetValue(string.Empty, $"\"{programPath}\" \"%1\"");
                }
            }

            foreach (string extension in customData.Extensions)
            {
                using (RegistryKey extensionKey = Registry.ClassesRoot.CreateSubKey(extension))
                {
                    // The extension's default value points at the ProgID, replacing any earlier
                    // association of that extension.
                    extensionKey.SetValue(string.Empty, progId);
                }
            }
        }

        public static void RegisterUninstall(InstallerCustomDataModel customData, UrlPack urls, string installFolderPath, string version, string uninstallCommand)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UninstallKeyPath + customData.ApplicationName))
            {
                key.SetValue("DisplayName", customData.ApplicationName);
                key.SetValue("Publisher", customData.ManufacturerName);
                // SetValue does not take null, so a missing version is stored as an empty string.
                key.SetValue("DisplayVersion", version ?? string.Empty);
                key.SetValue("InstallLocation", installFolderPath);
                key.SetValue("UninstallString", uninstallCommand);
                key.SetValue("HelpLink", urls.Registry.HelpLink);
                key.SetValue("URLInfoAbout", urls.Registry.InfoAbout);
                key.SetValue("URLUpdateInfo", urls.Registry.UpdateInfo);
            }
        }

        public static string GetInstallLocation(InstallerCustomDataModel customData)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(UninstallKeyPath + customData.ApplicationName))
            {
                // Null when the entry is missing or the value is not a string; the caller then
                // keeps its own folder.
                return key?.GetValue("InstallLocation") as string;
            }
        }

        public static void Unregister(InstallerCustomDataModel customData)
        {
            foreach (string extension in customData.Extensions)
            {
                // With false, a key that is already gone raises no exception.
                Registry.ClassesRoot.DeleteSubKeyTree(extension, false);
            }

            Registry.ClassesRoot.DeleteSubKeyTree(GetProgId(customData), false);
            Registry.LocalMachine.DeleteSubKeyTree(UninstallKeyPath + customData.ApplicationName, false);
        }

        private static string GetProgId(InstallerCustomDataModel customData)
        {
            // Enum ToString gives the member name, so ManufacturerName "Maker" with BundleId CHINA
            // gives "Maker.CHINA".
            return customData.ManufacturerName + "." + customData.BundleId;
        }
    }
}
