/*
 * Holds the plugin-mode state and the catalog of external filter plug-ins for the process through
 * a lazily built singleton. Construction builds the host plugin collection and three title-keyed
 * filter dictionaries: primary titles from the bundled source list, secondary filters found in the
 * configured install folders, and a most-recent-first list restored from settings. Initialize must
 * be called with the launch arguments after PluginHelper has chosen CurrentPlugin; it fills the
 * result, preset, image and smart object properties and raises PluginStateChanged.
 * ApplyExtraPsPlugin resolves a filter by title or path, runs it through ExtraPsPluginModel, and
 * moves it to the front of the recent list, which is also persisted in CommonSettings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Files.Helpers;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.Plugin.Enums;
using Common.Plugin.Factories;
using Common.Plugin.Models;
using Common.Plugin.Plugins;
using Common.Plugin.Views;
using Common.Settings;
using PSFilterHostDll;

namespace Common.Plugin
{
    public class PluginManager : IPluginManager
    {
        #region Variables

        private static IPluginManager _instance;

        /// <summary>
        /// Set by Initialize to the collection entry whose Id equals PluginHelper's CurrentPlugin;
        /// it stays null outside plugin mode, so ImportImage then does nothing and IsCanCrop
        /// returns false.
        /// </summary>
        private IPlugin _currentPlugin;

        private IEnumerable<IPlugin> _pluginCollection;

        private ExtraPsPluginModel _extraPsPluginModel;

        private PhotoshopPluginModel _photoshopPluginModel;

        /// <summary>
        /// Every source title is a key; the value is null when no installed filter with that title
        /// was found, which HandleNotInstalledPrimaryPlugin treats as not installed.
        /// </summary>
        private Dictionary<string, PluginData> _psPluginsPrimary;

        /// <summary>
        /// Installed filters outside PrimaryPsPluginsCategory, keyed by title, with the first one
        /// found for each title kept.
        /// </summary>
        private Dictionary<string, PluginData> _psPluginsSecondary;

        /// <summary>
        /// Most recent first; AddPsPluginToRecent trims it below RecentPsPluginsBufferCapacity
        /// before inserting, so it holds at most that many entries after a plugin has been applied.
        /// </summary>
        private Dictionary<string, PluginData> _psPluginsRecent;

        #endregion Variables

        #region Consts

        private const string PrimaryPsPluginsCategory = "Evderia Software";
        private const int RecentPsPluginsBufferCapacity = 4;

        #endregion Consts

        private PluginManager()
        {
            Init();
        }

        public static IPluginManager Instance
        {
            get 
            { 
                if (_instance == null)
                {
					lock (syncRoot)
					{
						if (_instance == null)
						{
							_instance = new PluginManager();
						}
					}
                }

                return _instance; 
            }
        }

        #region Properties

        public bool IsPluginMode { get; private set; }

        public bool IsSmartObjectMode { get; private set; }

        public string ResultPath { get; private set; }	

        public string PresetUuid { get; private set; }

        public string OriginalImagePath { get; private set; }

        public string OriginalImageName { get; private set; }

        public string SmartObjectDocumentPath { get; private set; }

        public bool DisplayDialog { get; private set; }

        #endregion Properties
        
        #region Events

        public event EventHandler<bool> PluginStateChanged;

        #endregion Events

        #region Methods

        public void ImportImage(string path)
        {
            _currentPlugin?.ImportImage(path);
        }

        public void ShowInstallWindow()
        {
            // The update prompts run before the install window opens, so the window shows the
            // state after any update.
            CheckPluginsUpdate();

            var installPluginView = new InstallPluginView();
            installPluginView.ShowDialog();
        }

        public void Initialize(string[] arguments)
        {
            IsPluginMode = PluginHelper.Instance.IsPluginMode;
            if (IsPluginMode)
            {
                // Null if no collection entry has the chosen Id; the null-conditional calls below
                // then leave ResultPath null.
                _currentPlugin = _pluginCollection.FirstOrDefault(pl => pl.Id == PluginHelper.Instance.CurrentPlugin);
                var args = arguments.ToList();
                _currentPlugin?.Initialize(args);

                ResultPath = _currentPlugin?.GetResultPath(args);
                PresetUuid = PluginHelper.GetCommandlineParameterValue(args, "-MPPresetID");
                // Read from the "photoshop" argument for every plugin type, so it is empty
                // whenever that argument is absent.
                OriginalImagePath = PluginHelper.GetCommandlineParameterValue(args, "photoshop");

                switch (PluginHelper.Instance.CurrentPlugin)
                {
                    case PluginEnum.Photoshop:
	                case PluginEnum.PsElements:
                    {
                        var encodedOriginalImageName = PluginHelper.GetCommandlineParameterValue(args, "origname");
                        // The "origname" value is decoded with the Base64ToUtf7 extension and then
                        // reduced to its file name part.
                        OriginalImageName = Path.GetFileName(encodedOriginalImageName.Base64ToUtf7());
                        break;

                    }
                    case PluginEnum.Lightroom:
                    {
                        OriginalImageName = GetOriginalFileNameFromLightroom(args);
                        break;
                    }
                }

                SmartObjectDocumentPath = PluginHelper.GetCommandlineParameterValue(args, "document");
                // Smart object mode needs a "document" path that exists and points to a non-empty
                // file.
                IsSmartObjectMode = string.IsNullOrEmpty(SmartObjectDocumentPath) == false
                                    && File.Exists(SmartObjectDocumentPath)
                                    && new FileInfo(SmartObjectDocumentPath).Length > 0;

                var displayDialog = PluginHelper.GetCommandlineParameterValue(args, "display_dialog");
                // Defaults to showing the dialog: a missing or unparseable value gives true, and
                // only a value that parses as false, such as "False", gives false.
                DisplayDialog = !bool.TryParse(displayDialog, out var isNeedToDisplayDialog) || isNeedToDisplayDialog;
            }

            // Raised on every call, whether in plugin mode or not, carrying the resulting mode.
            PluginStateChanged?.Invoke(this, IsPluginMode);
        }

        /// <summary>
        /// Prefers the file name of the "lightroom" argument value; if that is blank it falls back
        /// to the first argument, and an ArgumentException from Path.GetFileName on that value is
        /// logged, leaving the blank name as the result.
        /// </summary>
        private string GetOriginalFileNameFromLightroom(List<string> args)
        {
            var name = Path.GetFileName(PluginHelper.GetCommandlineParameterValue(args, "lightroom"));
            if (string.IsNullOrWhiteSpace(name))
            {
                try
                {
                    name = Path.GetFileName(args.FirstOrDefault());
                }
                catch (ArgumentException e)
                {
                    Log.Warning(e);
                }
            }

            return name;
        }

        public IEnumerable<IPlugin> GetPluginCollection()
        {
            return _pluginCollection;
        }

        public bool IsCanCrop()
        {
            return _currentPlugin != null && _currentPlugin.IsCanCrop;
        }

        public void CheckPluginsUpdate()
        {
            // Only plugins reporting CanUpdate are considered; with none, nothing is shown and the
            // version is not recorded.
            var pluginCollectionForUpdate = _pluginCollection.Where(p => p.CanUpdate()).ToList();

            if (pluginCollectionForUpdate.Any() == false)
            {
                return;
            }

            // The host currently in use gets only a restart notice, and the method returns without
            // updating any plugin.
            if (IsPluginMode && pluginCollectionForUpdate.Contains(_currentPlugin))
            {
                MessageBox.Show(
                    string.Format(
                        TranslatorExtension.Translate("Plugin {0} has a newer version. Please restart <AppName> after closing {0} to update the plugin"),
                        _currentPlugin.DisplayName),
                    TranslatorExtension.Translate("<AppName>"));

                return;
            }

            var question = TranslatorExtension.Translate("Plugin {0} has a newer version. Do you want to update it?\nMake sure that {0} application is closed before update.");
            var error = TranslatorExtension.Translate("Plugin {0} update failed. Please reinstall the plugin manually.\nMake sure that {0} application is closed before update.");
            var success = TranslatorExtension.Translate("Plugin {0} updated successfully.");
            
            var isRunAsAdministrator = ApplicationHelper.IsRunnedAsAdministrator();

            foreach (var plugin in pluginCollectionForUpdate)
            {
                var result = MessageBox.Show(string.Format(question, plugin.DisplayName),
                    TranslatorExtension.Translate("<AppName>"),
                    MessageBoxButton.YesNo);

                if (result == MessageBoxResult.No)
                {
                    continue;
                }

                // Without administrator rights, the loop stops at the first accepted update and
                // asks for elevation; the remaining plugins and the version record are skipped.
                if (isRunAsAdministrator == false)
                {
                    var desc = TranslatorExtension.Translate("You need to run <AppName> as Administrator to update plugins. Application will restart and system may ask you Administrator password to perform this action.");
                    ApplicationHelper.Instance.AskAdminPermission(desc);

                    return;
                }

                var errorMessage = string.Format(error, plugin.DisplayName);

                // An update is an uninstall followed by an install; if either step leaves the
                // wrong installed state, an error is shown and the whole run stops before the
                // version is recorded.
                plugin.Uninstall();

                if (plugin.IsInstalled())
                {
                    MessageBox.Show(errorMessage, TranslatorExtension.Translate("<AppName>"));
                    return;
                }
                
                plugin.Install();

                if (plugin.IsInstalled() == false)
                {
                    MessageBox.Show(errorMessage, TranslatorExtension.Translate("<AppName>"));
                    return;
                }
                
                MessageBox.Show(string.Format(success, plugin.DisplayName), TranslatorExtension.Translate("<AppName>"));
            }

            // Reached only when the loop finishes, including when the user declines every update.
            CommonSettings.Instance.SetLastRunnedAppVersion();
        }

        public List<string> GetExtraPsPluginsPrimary()
        {
            return _psPluginsPrimary.Keys.ToList();
        }

        public List<string> GetExtraPsPluginsSecondary()
        {
            return _psPluginsSecondary.Keys.ToList();
        }

        public List<string> GetExtraPsPluginsRecent()
        {
            return _psPluginsRecent.Keys.ToList();
        }

        public bool HandleNotInstalledPrimaryPlugin(string pluginTitle)
        {
            // Returns true only for a known primary title whose filter was not found; installed or
            // unknown titles return false and open nothing.
            if (_psPluginsPrimary.ContainsKey(pluginTitle) == false || _psPluginsPrimary[pluginTitle] != null)
            {
                return false;
            }

            string url;
            // Picks a purchase URL by title, with one default URL for every other primary title.
            switch (pluginTitle)
            {
                case "Aurora HDR 2019":
                {
                    url = UrlManager.Instance.GetUrlBuyAuroraFromPlugin();
                    break;
                }

                case "Photolemur 3":
                {
                    url = UrlManager.Instance.GetUrlBuyPhotolemur3FromPlugin();
                    break;
                }

                default:
                {
                    url = UrlManager.Instance.GetUrlBuySydalinFromPlugin();
                    break;
                }
            }

            UrlManager.Instance.OpenUrl(url);

            return true;
        }

        public BitmapFrame ApplyExtraPsPlugin(BitmapFrame imageTiff, string resultPath, string pluginTitle, string pluginPath)
        {
            // Title lookup runs first; a primary title whose value is null yields null here, so
            // the file path is tried next.
            var plugin = GetPluginByTitle(pluginTitle) 
                         ?? GetExtraPsPlugin(pluginPath);

            if (plugin == null || imageTiff == null)
            {
                return null;
            }

            var resultImage = _extraPsPluginModel.RunPsPlugin(imageTiff, plugin, resultPath);

            // Recorded as recent after the run, whatever the run returned.
            AddPsPluginToRecent(plugin);

            return resultImage;
        }

        public BitmapFrame GetTiffBitmapFrame(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            if (File.Exists(path) == false)
            {
                return null;
            }

            // Accepts only .tif and .tiff, compared case-insensitively through ToLower; any other
            // file gives null.
            var fileExtension = Path.GetExtension(path).ToLower();
            if (fileExtension != ".tif" && fileExtension != ".tiff")
            {
                return null;
            }

            BitmapFrame imageBitmapFrame = null;

            try
            {
                // OnLoad reads the whole image during Create, so the file is not held open
                // afterwards, and a frozen frame can be read from other threads. A decode failure
                // is logged and null is returned.
                imageBitmapFrame = BitmapFrame.Create(new Uri(path), 
                    BitmapCreateOptions.PreservePixelFormat, 
                    BitmapCacheOption.OnLoad);

                if (imageBitmapFrame.CanFreeze)
                {
                    imageBitmapFrame.Freeze();
                }
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }

            return imageBitmapFrame;
        }

        public void SaveTiffBitmapFrame(BitmapFrame imageTiff, string path)
        {
            try
            {
                // FileMode.Create replaces an existing file; failures are logged, not thrown, so
                // callers get no signal of them.
                using (var fileStream = new FileStream(path, FileMode.Create))
                {
                    var encoder = new TiffBitmapEncoder {Frames = {imageTiff}};
                    encoder.Save(fileStream);
                }
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }
        }

        private void Init()
        {
            // The order matters here: _photoshopPluginModel must be initialised before
            // InitExtraPsPlugins reads its paths and titles.
            _pluginCollection = PluginFactory.Generate();
            _extraPsPluginModel = new ExtraPsPluginModel();
            _photoshopPluginModel = new PhotoshopPluginModel();
            _photoshopPluginModel.Init(ApplicationHelper.Instance.AppInfo.AppName);
            _psPluginsPrimary = new Dictionary<string, PluginData>();
            _psPluginsSecondary = new Dictionary<string, PluginData>();
            _psPluginsRecent = new Dictionary<string, PluginData>();

            InitExtraPsPlugins();
        }

        private void InitExtraPsPlugins()
        {
            // Recent entries are resolved against the primary and secondary dictionaries, so those
            // two must be filled first.
            InitPrimaryPsPlugins();
            InitSecondaryPsPlugins();
            InitRecentPsPlugins();
        }

        private void InitPrimaryPsPlugins()
        {
            _psPluginsPrimary.Clear();

            var pathes = _photoshopPluginModel.GetSourcePluginsPathes();
            var titles = _photoshopPluginModel.GetSourcePluginsTitles();

            // Titles are trimmed of trailing dots here so they can match the source titles list.
            var primaryPsPlugins = GetExtraPsPlugins(pathes, true);

            foreach (var title in titles)
            {
                // A source title with no matching filter still gets an entry, holding null.
                var plugin = primaryPsPlugins.ContainsKey(title) 
                             ? primaryPsPlugins[title] 
                             : default(PluginData);

                _psPluginsPrimary.Add(title, plugin);
            }
        }

        private void InitSecondaryPsPlugins()
        {
            _psPluginsSecondary.Clear();

            // Searches the folders derived from CommonSettings.Instance.PhotoshopPath without
            // trimming titles.
            var allInstalledPlugins = GetExtraPsPlugins();

            foreach (var ps in allInstalledPlugins)
            {
                if (ps.Category != PrimaryPsPluginsCategory && !_psPluginsSecondary.ContainsKey(ps.Title))
                {
                    _psPluginsSecondary.Add(ps.Title, ps);
                }
            }
        }

        private void InitRecentPsPlugins()
        {
            _psPluginsRecent.Clear();

            var recentPsPluginsPathes = CommonSettings.Instance.GetRecentPsPluginsPathes();

            // Each stored path is matched by FileName against the primary entries (skipping null
            // ones), then the secondary entries, and only then loaded from disk; a title already
            // present is not added twice, and no capacity limit is applied here.
            foreach (var path in recentPsPluginsPathes)
            {
                var primaryPath = _psPluginsPrimary.Keys.FirstOrDefault(title => _psPluginsPrimary[title]?.FileName == path);
                if (primaryPath != null)
                {
                    if (!_psPluginsRecent.ContainsKey(primaryPath))
                    {
                        _psPluginsRecent.Add(primaryPath, _psPluginsPrimary[primaryPath]);
                    }

                    continue;
                }

                var secondaryPath = _psPluginsSecondary.Keys.FirstOrDefault(title => _psPluginsSecondary[title].FileName == path);
                if (secondaryPath != null)
                {
                    if (!_psPluginsRecent.ContainsKey(secondaryPath))
                    {
                        _psPluginsRecent.Add(secondaryPath, _psPluginsSecondary[secondaryPath]);
                    }

                    continue;
                }

                // A path that no longer leads to a filter gives null and is dropped.
                var plugin = GetExtraPsPlugin(path);
                if (plugin != null && !_psPluginsRecent.ContainsKey(plugin.Title))
                {
                    _psPluginsRecent.Add(plugin.Title, plugin);
                }
            }
        }

        private void AddPsPluginToRecent(PluginData plugin)
        {
            // Removing an existing entry first lets a reused plugin move to the front instead of
            // being duplicated.
            if (_psPluginsRecent.ContainsKey(plugin.Title))
            {
                _psPluginsRecent.Remove(plugin.Title);
            }

            var bufferCapacity = RecentPsPluginsBufferCapacity;

            if (bufferCapacity > 0)
            {
                // Removes the key at position bufferCapacity - 1 until fewer than bufferCapacity
                // remain. With capacity 4, [A, B, C, D] and a new E loses D and becomes [E, A, B,
                // C]; reusing C gives [A, B, D] after the removal, no trim, then [C, A, B, D].
                while (_psPluginsRecent.Count >= bufferCapacity)
                {
                    _psPluginsRecent.Remove(_psPluginsRecent.Keys.ToList()[bufferCapacity - 1]);
                }
            }

            // The dictionary is rebuilt so the new plugin is inserted before the copied older
            // entries.
            var oldSetOfRecentPlugins = new Dictionary<string, PluginData>(_psPluginsRecent);
            _psPluginsRecent.Clear();

            _psPluginsRecent.Add(plugin.Title, plugin);
            foreach (var keyValue in oldSetOfRecentPlugins)
            {
                _psPluginsRecent.Add(keyValue.Key, keyValue.Value);
            }

            // Only the file path is persisted; on the next start InitRecentPsPlugins resolves it
            // back to a title.
            CommonSettings.Instance.AddRecentPsPluginsPathes(plugin.FileName);
        }

        private IEnumerable<PluginData> GetExtraPsPlugins()
        {
            var psPluginsPath = _photoshopPluginModel.GetPathesWithInstalledPlugins(CommonSettings.Instance.PhotoshopPath);

            return GetExtraPsPlugins(psPluginsPath, false).Values;
        }

        private Dictionary<string, PluginData> GetExtraPsPlugins(IEnumerable<string> psPluginsFolders,
            bool trimTitleDots = false)
        {
            var result = new Dictionary<string, PluginData>();

            foreach (var pluginFolder in psPluginsFolders)
            {
                // Searches each folder recursively; across folders, the first filter found for a
                // title wins.
                foreach (var plugin in PSFilterHost.EnumerateFilters(pluginFolder, SearchOption.AllDirectories))
                {
                    // Primary titles lose trailing dots so they match the source titles; for
                    // example "Sydalin..." becomes "Sydalin".
                    var title = trimTitleDots == false ? plugin.Title : plugin.Title.TrimEnd('.');
                    if (!result.ContainsKey(title))
                    {
                        result.Add(title, plugin);
                    }
                }
            }

            return result;
        }

        private PluginData GetExtraPsPlugin(string psPluginPath)
        {
            if (string.IsNullOrEmpty(psPluginPath))
            {
                return null;
            }

            if (File.Exists(psPluginPath) == false)
            {
                return null;
            }

            var path = Path.GetDirectoryName(psPluginPath);
            if (string.IsNullOrEmpty(path) || Directory.Exists(path) == false)
            {
                return null;
            }

            // Enumerates the filters in the file's directory and returns the one whose FileName
            // equals the given path exactly, or null.
            return PSFilterHost.EnumerateFilters(path, false)
                .FirstOrDefault(p => p.FileName == psPluginPath);
        }

        private PluginData GetPluginByTitle(string pluginTitle)
        {
            if (string.IsNullOrEmpty(pluginTitle))
            {
                return null;
            }

            // The lookup order is primary, secondary, then recent, so a title present in several
            // dictionaries resolves to its primary entry.
            if (_psPluginsPrimary.ContainsKey(pluginTitle))
            {
                return _psPluginsPrimary[pluginTitle];
            }

            if (_psPluginsSecondary.ContainsKey(pluginTitle))
            {
                return _psPluginsSecondary[pluginTitle];
            }

            if (_psPluginsRecent.ContainsKey(pluginTitle))
            {
                return _psPluginsRecent[pluginTitle];
            }

            return null;
        }

        #endregion Methods

        private static readonly object syncRoot = new object();
    }
}
