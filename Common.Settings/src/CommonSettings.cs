/*
 * A process-wide settings object that is built on first access to Instance by reading
 * CommonSettings.xml with XmlSerializer, or from defaults when the file is missing. Setters that
 * go through Set rewrite the whole file each time. Load raises a static flag so that the
 * serializer's own property assignments do not write back while reading. The list, export and
 * colour properties are plain auto-properties whose setters do not save, so callers persist them
 * through the matching Save or Select method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Xml.Serialization;
using Common.Files.Export;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Unity;

namespace Common.Settings
{
    /// <summary>
    /// Settings shared by the program's parts, kept in CommonSettings.xml in the application's
    /// settings folder and written on every change.
    /// </summary>
    public class CommonSettings
    {
        private const string SettingsFileName = "CommonSettings.xml";

        /// <summary>
        /// Lazy with a factory runs Load once even if several threads ask at the same time; an
        /// exception thrown by Load is cached and thrown again on every later access.
        /// </summary>
        private static readonly Lazy<CommonSettings> _instance = new Lazy<CommonSettings>(Load);

        public static CommonSettings Instance => _instance.Value;

        /// <summary>
        /// The length AddRecentPsPluginsPathes trims the recent list to.
        /// </summary>
        private const int RecentPsPluginsCapacity = 4;

        /// <summary>
        /// Static because the deserializer creates a new instance and calls its setters (which end
        /// in Save) before Instance has a value.
        /// </summary>
        private static bool _isLoading;

        private bool _hardwareSent;
        private bool _onContinueTrialShowed;
        private string _photoshopPath;
        private string _psElementsPath;
        private string _lightroomPath;
        private string _defaultWorkspaceId;
        private string _customSkyTexture;
        private int _lastSelectedGroupPresetId;
        private string _mainWindowPlacement;

        /// <summary>
        /// Kept as Color.ToString() text, for example "#FF262626" for the default, which
        /// ColorConverter parses back in GetSelectedBackgroundColor.
        /// </summary>
        public string SelectedBackgroundColor { get; set; } = BackgroundColorList.DefaultColor.ToString();

        /// <summary>
        /// Assigning this does not save; AddRecentPsPluginsPathes replaces the list and then saves.
        /// </summary>
        public List<string> RecentPsPluginsPathes { get; set; } = new List<string>();

        public string LastRunnedAppVersion { get; set; }

        public bool HardwareSent
        {
            get => _hardwareSent;
            set => Set(ref _hardwareSent, value);
        }

        public bool OnContinueTrialShowed
        {
            get => _onContinueTrialShowed;
            set => Set(ref _onContinueTrialShowed, value);
        }

        public string PhotoshopPath
        {
            get => _photoshopPath;
            set => Set(ref _photoshopPath, value);
        }

        public string PsElementsPath
        {
            get => _psElementsPath;
            set => Set(ref _psElementsPath, value);
        }

        public string LightroomPath
        {
            get => _lightroomPath;
            set => Set(ref _lightroomPath, value);
        }

        public string DefaultWorkspaceId
        {
            get => _defaultWorkspaceId;
            set => Set(ref _defaultWorkspaceId, value);
        }

        /// <summary>
        /// The sky picture the user loaded last for the sky replacement filter.
        /// </summary>
        public string CustomSkyTexture
        {
            get => _customSkyTexture;
            set => Set(ref _customSkyTexture, value);
        }

        /// <summary>
        /// The look group shown last; 0 until one is chosen, and then the edition's default group
        /// is shown.
        /// </summary>
        public int LastSelectedGroupPresetId
        {
            get => _lastSelectedGroupPresetId;
            set => Set(ref _lastSelectedGroupPresetId, value);
        }

        /// <summary>
        /// The main window's state and normal bounds when it was closed last: "showCmd,left,top,right,bottom".
        /// </summary>
        public string MainWindowPlacement
        {
            get => _mainWindowPlacement;
            set => Set(ref _mainWindowPlacement, value);
        }

        public int GetLastSelectedGroupPresetId()
        {
            // Any value of 0 or below falls back to the application's default group id.
            return LastSelectedGroupPresetId > 0 ? LastSelectedGroupPresetId : ApplicationHelper.Instance.AppInfo.DefaultPresetGroupId;
        }

        public void SetLastSelectedGroupPresetId(int idGroup)
        {
            LastSelectedGroupPresetId = idGroup;
        }

        /// <summary>
        /// The parameters of the last export, the start of the next one.
        /// </summary>
        public ExportParameters ExportParameters { get; set; } = new ExportParameters();

        public void SaveExportParameters(ExportParameters parameters)
        {
            ExportParameters = parameters;
            Save();
        }

        public string GetCustomSkyTexture()
        {
            return CustomSkyTexture;
        }

        public void SetCustomSkyTexture(string path)
        {
            CustomSkyTexture = path;
        }

        /// <summary>
        /// The uuids of the presets the user marked as favourites; call SaveFavoritePresets after
        /// changing the list.
        /// </summary>
        public List<string> FavoritePresets { get; set; } = new List<string>();

        /// <summary>
        /// Which panels were shown when the program was left; call SaveVisibilitySettings after a
        /// change.
        /// </summary>
        public VisibilitySettings VisibilitySettings { get; set; } = new VisibilitySettings();

        public void SaveVisibilitySettings()
        {
            Save();
        }

        public void SaveFavoritePresets()
        {
            Save();
        }

        public List<string> GetRecentPsPluginsPathes()
        {
            // Returns a copy, so changing the result leaves the stored list untouched.
            return RecentPsPluginsPathes.ToList();
        }

        /// <summary>
        /// Puts the filter first among the recent ones; the oldest drop off past the capacity.
        /// </summary>
        public void AddRecentPsPluginsPathes(string path)
        {
            // The path goes first, any earlier equal entry is removed by a case-sensitive
            // comparison, and the list is cut to four: [A,B,C,D] plus C gives [C,A,B,D], and plus
            // E gives [E,A,B,C].
            RecentPsPluginsPathes = new[] { path }.Concat(RecentPsPluginsPathes.Where(p => p != path))
                .Take(RecentPsPluginsCapacity)
                .ToList();
            Save();
        }

        public void SetLastRunnedAppVersion()
        {
            LastRunnedAppVersion = ApplicationHelper.Instance.FullAppVersion;
            Save();
        }

        public SolidColorBrush GetSelectedBackgroundColor()
        {
            // Builds a new brush on every call from the stored text.
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(SelectedBackgroundColor));
        }

        public void SelectBackgroundColor(SolidColorBrush color)
        {
            SelectedBackgroundColor = color.Color.ToString();
            // The file is written before the event is published, so subscribers that read the
            // settings find the new colour already stored.
            Save();
            EventContainer.EventInstance.EventAggregator.GetEvent<BackgroundColorChangedEvent>().Publish(color);
        }

        private static string GetSettingsFilePath()
        {
            // Resolves the paths provider from the container on every call, so it must be
            // registered before Instance is first read.
            return Path.Combine(IOContainer.Instance.Resolve<IPathsProvider>().GetAppSettingsFolder(), SettingsFileName);
        }

        private static CommonSettings Load()
        {
            var path = GetSettingsFilePath();
            if (!File.Exists(path))
            {
                // Defaults are not written to disk until the first change.
                return new CommonSettings();
            }

            _isLoading = true;
            try
            {
                using (var reader = new StringReader(File.ReadAllText(path)))
                {
                    return (CommonSettings)new XmlSerializer(typeof(CommonSettings)).Deserialize(reader);
                }
            }
            finally
            {
                // The flag is cleared even when deserialization throws, so later changes still
                // save.
                _isLoading = false;
            }
        }

        private void Set<T>(ref T field, T value)
        {
            // There is no equality check, so assigning the current value still rewrites the file.
            field = value;
            Save();
        }

        private void Save()
        {
            if (_isLoading)
            {
                return;
            }

            var path = GetSettingsFilePath();
            // Creates the settings folder on the first write; this does nothing if the folder
            // already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // File.Create truncates any existing file, and the whole object is serialized again,
            // including properties that did not change.
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(CommonSettings)).Serialize(stream, this);
            }
        }
    }
}
