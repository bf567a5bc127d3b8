using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace Common.Plugin.Models
{
    /// <summary>
    /// Finds the host's install folders in the registry, the filter folders a plug-in goes into,
    /// and the folders the maker's own filters are installed in.
    /// </summary>
    public class PhotoshopPluginModel
    {
        private const string AdobeRegistryPath = @"SOFTWARE\Adobe\";

        protected PsPluginSettingsBase _settings;

        public void Init(string appName)
        {
            _settings = CreateSettings(appName);
        }

        public bool IsHostAppRegistered()
        {
            return GetHostAppFolders().Any();
        }

        /// <summary>
        /// The filter folders of the host at the saved path, or of every registered host when no
        /// path is saved.
        /// </summary>
        public List<string> GetPathsToInstallPlugins(string applicationPath)
        {
            return GetHostFolders(applicationPath)
                .Select(folder => new[] { PsPluginSettingsBase.PluginInnerPath, PsPluginSettingsBase.PluginInnerPathOld }
                    .Select(inner => Path.Combine(folder, inner))
                    .FirstOrDefault(Directory.Exists))
                .Where(path => path != null)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// The folders the host loads filters from: its own plug-in folder and the shared Adobe one.
        /// </summary>
        public IEnumerable<string> GetPathesWithInstalledPlugins(string applicationPath)
        {
            var shared = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                PsPluginSettingsBase.PluginInstalledInnerPathCc, _settings.CCAppKey);

            return GetHostFolders(applicationPath)
                .Select(folder => Path.Combine(folder, PsPluginSettingsBase.PluginInstalledInnerPath))
                .Concat(new[] { shared })
                .Where(Directory.Exists)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// The install folders of the maker's applications whose filters the program offers.
        /// </summary>
        public IEnumerable<string> GetSourcePluginsPathes()
        {
            return GetSourcePluginsTitles()
                .Select(app => Registry.GetValue($@"HKEY_LOCAL_MACHINE\SOFTWARE\{_settings.SourceManufacturer}\{app}",
                    PsPluginSettingsBase.SourceNameSubKey, null) as string)
                .Where(path => !string.IsNullOrEmpty(path))
                .Select(path => File.Exists(path) ? Path.GetDirectoryName(path) : path)
                .Where(Directory.Exists)
                .ToList();
        }

        public IEnumerable<string> GetSourcePluginsTitles()
        {
            return new[]
            {
                PsPluginSettingsBase.SourceAuroraPluginTitle,
                PsPluginSettingsBase.SourcePhotolemur3PluginTitle,
                _settings.SourceSydalinPluginTitle
            };
        }

        protected virtual PsPluginSettingsBase CreateSettings(string appName)
        {
            return new PsPluginSettings(appName);
        }

        private IEnumerable<string> GetHostFolders(string applicationPath)
        {
            return string.IsNullOrEmpty(applicationPath)
                ? GetHostAppFolders()
                : new[] { Path.GetDirectoryName(applicationPath) };
        }

        /// <summary>
        /// Every version of the host recorded under HKLM\SOFTWARE\Adobe\&lt;host&gt;\&lt;version&gt;.
        /// </summary>
        private IEnumerable<string> GetHostAppFolders()
        {
            using (var hostKey = Registry.LocalMachine.OpenSubKey(AdobeRegistryPath + _settings.TargetName))
            {
                if (hostKey == null)
                {
                    return Enumerable.Empty<string>();
                }

                return hostKey.GetSubKeyNames()
                    .Select(version =>
                    {
                        using (var versionKey = hostKey.OpenSubKey(version))
                        {
                            return versionKey?.GetValue(PsPluginSettingsBase.TargetApplicationSubKey) as string;
                        }
                    })
                    .Where(path => !string.IsNullOrEmpty(path) && Directory.Exists(path))
                    .ToList();
            }
        }
    }
}
