/*
 * Keeps the in-memory catalogue of presets and preset groups and mirrors it to disk. The
 * constructor loads everything once: bundled looks under the application's Data\Looks folder, the
 * user folder when that permission is enabled, and each subfolder of the external folder as its
 * own group. Each preset file is read into a plist dictionary, checked against the application
 * version, deserialized into an IFiltersGroupDTO and added to StoragePresets under a generated id.
 * A preset is either a single file or a composite bundle, a folder with the preset extension
 * holding a Contents subfolder; saving, copying and deleting handle both layouts. Preset packs are
 * zip archives extracted into the external folder and loaded as a new group, and after loads and
 * saves the standard group is serialized for the plugin.
 */
using System;
using OperationsHelper = Common.Core.Helpers.OperationsHelper;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using static Common.Core.Containers.AppStorages;
using Common.Core.DataModels;
using Common.Core.Enums;
using Common.Core.Extensions;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Presets;
using Common.Core.Models;
using Common.Core.Models.Filters;
using Common.Core.Models.Presets;
using Common.Core.Storages;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Licensing.Models;
using Common.Localizer.Helpers;
using Common.Infrastructure.Logics.Special;
using Common.Web.Helpers;
using MiplWrapper;
using PListNet;
using PListNet.Nodes;
using Unity;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Forms.Clipboard;
using UserControl = System.Windows.Controls.UserControl;

namespace Common.Core.Services
{
    public class PresetsStorage : IPresetsStorage
    {
        #region Fields

        private readonly IGroupPresetNamesCollection _storageGroupPreset;
        private readonly StoragePresets _storage;

        /// <summary>
        /// _numGenerator gives ids and uuids to presets loaded from disk and uuids to new or
        /// exported ones; _numPresetGenerator is a separate instance created here and used only for
        /// the ids of presets saved through AddNewPreset.
        /// </summary>
        private readonly INumberGeneratorService _numGenerator, _numPresetGenerator;

        private readonly string _userPresetsPath;
        private const string _contentPresetDirectory = @"Contents\";
        private const string _filePresetInfo = "preset";
        private readonly Version _currentAppVersion;

        private readonly string _externalPresetsPath;

        private readonly string _presetFileExtension;

        private string _presetGroupFileExtension;
        private readonly List<string> _supportedPresetFileExtensions;
        private readonly List<string> _supportedPresetPackFileExtensions;

        #endregion
        #region Dependency injection
        private readonly IPresetSerializer _presetSerializer;
        protected readonly IPresetLoader _presetLoader;
        protected readonly IPresetDeserializer _presetDeserializer;

        [InjectionConstructor]
        public PresetsStorage(INumberGeneratorService numGen
            , IGroupPresetNamesCollection storageGroupPreset, IPathsProvider pathProvider
            , IPresetSerializer presetSerializer
            , IPresetLoader presetLoader, IPresetDeserializer presetDeserializer
            , IRuntimeInfoProvider runtimeInfoProvider)
        {
            _numGenerator = numGen;
            _presetSerializer = presetSerializer;
            _presetLoader = presetLoader;
            _presetDeserializer = presetDeserializer;
            // The extensions are read once from AppSettings: one extension for files this class
            // writes, and lists for the single-file and pack extensions it accepts on input.
            _presetFileExtension = AppSettings.ProcessingSettings.PresetFileExtension;
            _supportedPresetFileExtensions = AppSettings.ProcessingSettings.SupportedPresetFileExtensions;
            _presetGroupFileExtension = AppSettings.ProcessingSettings.PresetGroupFileExtension;
            _supportedPresetPackFileExtensions = AppSettings.ProcessingSettings.SupportedPresetPackExtentsions;

            _numPresetGenerator = new NumberGeneratorService();
            _storage = new StoragePresets();
            _storageGroupPreset = storageGroupPreset;
            _userPresetsPath = pathProvider.GetUserPresetsPath();
            _externalPresetsPath = pathProvider.GetExternalPresetsPath();
            _currentAppVersion = runtimeInfoProvider.GetCurrentVersion();

            //Create folder if they not exist
            if (!Directory.Exists(_userPresetsPath))
            {
                // The user and external folders are created before loading, so the directory
                // listings that follow find them in place.
                Directory.CreateDirectory(_userPresetsPath);
            }

            if (!Directory.Exists(_externalPresetsPath))
            {
                Directory.CreateDirectory(_externalPresetsPath);
            }

            // Loading runs inside the constructor, so the catalogue is complete by the time the
            // instance is resolved.
            LoadPresetsFromStorage();
        }

        #endregion
        #region Load presets

        /// <summary>
        /// Загрузить все пресеты
        /// </summary>
        /// 
        public void LoadPresetsFromStorage()
        {
            // The order is fixed: bundled looks, user presets, external packs, then favorites from
            // settings and the plugin export, so these last two steps see every preset loaded. An
            // exception at any step is logged and the remaining steps are skipped.
            try
            {
                LoadMainPreset();

                if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.UserPresets))
                {
                    LoadUserPresetsFromFolder();
                }

                LoadExternalPreset();

                _storage.LoadFavoriteFromSettings();
                SerializePresetForPlugin();
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
        }

    

        public IFiltersGroupDTO AddNewPreset(string newPresetName, IFiltersGroupDTO preset, double amount)
        { 
            // Characters not allowed in preset names are replaced before the name is used as a
            // file name.
            var presetName = OperationsHelper.NamingHelper.ReplaceIllegalChartersInPresetName(newPresetName);
            // newPreset is the same object as the caller's preset, so its name, group, amount,
            // favorite flag and uuid are changed in place.
            var newPreset = preset;
            newPreset.Name = presetName;
            newPreset.IdGroup = 2;// User's group to export
            newPreset.Amount = amount;
            newPreset.IsFavorite = false;
            newPreset.Uuid = _numGenerator.GetNextGUID();

            // SaveToFile may append a number to the name and returns the preset as reloaded from
            // disk, or null when writing fails.
            var result = SaveToFile(newPreset);

            if (result is null)
            {
                return null;
            }

            // Only the reloaded copy is added to the catalogue, under an id from the separate
            // generator.
            AddPreset((int)_numPresetGenerator.GetNextID(), result);
            SerializePresetForPlugin();
            return result;
        }

        public IFiltersGroupDTO GetPresetFromFile(string pathToFile, string presetName, int idGroup)
        {
            var result = LoadPreset(pathToFile, presetName, idGroup);
            return result;
        }

        public IFiltersGroupDTO UpdatePresetByUuid(IFiltersGroupDTO preset, int idGroup)
        {
           return _storage.UpdatePresetByUuid(preset, idGroup);
        }

        public bool IsUserPresetExist(string presetName)
        {
            return _storage.IsUserPresetExist(presetName);
        }

        #endregion

        private void LoadExternalPreset()
        {
            var path = _externalPresetsPath;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // Each top-level folder becomes one group, named by GetGroupName, and everything
            // inside it loads under that group's id.
            string[] directories = Directory.GetDirectories(path);

            foreach (var folderPath in directories)
            {
                var groupPresetKey = AddGroupPreset(folderPath);

                LoadPresetsFromFolder(folderPath, groupPresetKey);
            }
        }

        private void LoadMainPreset()
        {
            var looksFolderName = @"Data\Looks\";
            var looksPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, looksFolderName);

            if(!Directory.Exists(looksPath))
            {
                return;
            }

            // Each entry pairs a group id, the key, with a folder name under Data\Looks; entries
            // whose folder is absent are skipped.
            var assemblyGroupFolderNames = _storageGroupPreset.GetMainDirectoryNames();

            foreach (var keyValue in assemblyGroupFolderNames)
            {
                var path = Path.Combine(looksPath, keyValue.Value);
                if(Directory.Exists(path))
                {
                    LoadPresetsFromFolder(path, keyValue.Key);
                }
            }
        }

        private void LoadUserPresetsFromFolder()
        {
            LoadPresetsFromFolder(_userPresetsPath, (int)GroupsPresetEnum.UserGroup);
        }

        /// <summary>
        /// Recursively gets all the preset file paths of the specified extensions from the directory
        /// </summary>
        /// <param name="directoryPath">The path of the root directory</param>
        /// <param name="searchOption">The SearchOption to use when enumerating the files</param>
        /// <returns>An IEnumerable of file paths</returns>
        private IEnumerable<string> GetPresetFiles(string directoryPath, SearchOption searchOption)
        {
            // Only the extension decides, with a case-sensitive list lookup: a file whose
            // extension differs in case from the listed one is ignored.
            return Directory.GetFiles(directoryPath, "*", searchOption)
                            .Where(file => _supportedPresetFileExtensions.Contains(Path.GetExtension(file)));
        }

        private AddPresetsResultEnum LoadPresetsFromFolder(string path, int idGroup)
        {
            var result = AddPresetsResultEnum.AllOfPresetsAdded;

            // Loose preset files in the folder itself load first, each named after its file.
            var presetsFiles = GetPresetFiles(path, SearchOption.TopDirectoryOnly);
            LoadPresetsFromFiles(presetsFiles, idGroup, ref result);

            foreach (string directoryPath in Directory.GetDirectories(path))
            {
                string extention = Path.GetExtension(directoryPath);

                // A subfolder with a preset extension is a composite bundle: every preset file
                // anywhere inside it loads under the folder name without its extension, so a
                // bundle folder Warm plus the extension gives the name Warm. Other subfolders are
                // walked as further folders of the same group.
                if (_supportedPresetFileExtensions.Contains(extention))
                {
                    var presetsFilesInDirectories = GetPresetFiles(directoryPath, SearchOption.AllDirectories);

                    string presetName = Path.GetFileName(directoryPath);
                    presetName = Path.GetFileNameWithoutExtension(presetName);

                    LoadPresetsFromFiles(presetsFilesInDirectories, idGroup, ref result, presetName);
                }
                else
                {
                    LoadPresetsFromFolder(directoryPath, idGroup);
                }
                
            }

            return result;
        }

        private void LoadPresetsFromFiles(IEnumerable<string> presetFiles, int idGroup, ref AddPresetsResultEnum result, string presetName = null)
        {
            foreach (var path in presetFiles)
            {
                var presetNameFile = string.IsNullOrEmpty(presetName)? Path.GetFileNameWithoutExtension(path): presetName;
                var addResult = TryLoadPresetFromFile(path, presetNameFile, idGroup);

                // Starting from AllOfPresetsAdded: a failure while the group already holds presets
                // gives SomeOfPresetsAdded, a failure with the group empty gives
                // NoneOfPresetsAdded, and a later success after None turns it into
                // SomeOfPresetsAdded. Once Some is reached it stays.
                if (addResult == false && result != AddPresetsResultEnum.SomeOfPresetsAdded)
                {
                    // A failure after a look of the group was added leaves some added, not none.
                    result = result == AddPresetsResultEnum.AllOfPresetsAdded && GetPresetsGroup(idGroup).Any()
                        ? AddPresetsResultEnum.SomeOfPresetsAdded
                        : AddPresetsResultEnum.NoneOfPresetsAdded;
                }
                else if (result != AddPresetsResultEnum.AllOfPresetsAdded)
                {
                    result = AddPresetsResultEnum.SomeOfPresetsAdded;
                }
            }
        }

        private int AddGroupPreset(string path, bool isStandartPreset = false)
        {

            string nameGroup = GetGroupName(path);
            return _storageGroupPreset.Add(nameGroup, isStandartPreset, false, false, Path.Combine(path, "icon@2x.png"), path);
        }

        private string GetGroupName(string pathToGroupPreset)
        {
            FileStream streamDescription = null;
            // The folder name is the fallback whenever PresetsInfo.plist is missing, its GroupName
            // is empty or reading it throws.
            string name = Path.GetFileName(pathToGroupPreset);
            try
            {
                string pathDescription = Path.Combine(pathToGroupPreset, "PresetsInfo.plist");
                if (!File.Exists(pathDescription))
                {
                    return name;
                }

                streamDescription = File.Open(pathDescription, FileMode.Open, FileAccess.Read);
                var rootNode = PList.Load(streamDescription) as DictionaryNode;

                string nameGroup = rootNode.GetValueStringNode("GroupName");

                if (!string.Equals(nameGroup, string.Empty))
                {
                    name = nameGroup;
                }
            }
            catch
            {
                // ignored
            }
            finally
            {
                // The stream is closed in finally because an early return or an exception can
                // leave the try block after the file was opened.
                streamDescription?.Close();
            }

            return name;
        }

        public string GetGroupDisplayName(string name)
        {
            return _storageGroupPreset.GetGroupDisplayName(name);
        }

        private bool TryLoadPresetFromFile(string pathToFile, string presetName, int idGroup)
        {
            bool result = false;
            // A null result, from an empty file name, a rejected version or any read error, adds
            // nothing and reports false.
            var dataPreset = LoadPreset(pathToFile, presetName, idGroup);

            if (dataPreset != null)
            {
                AddPreset((int)_numGenerator.GetNextID(), dataPreset);
                result = true;
            }

            return result;
        }

        private void AddPreset(int idPreset, IFiltersGroupDTO dataPreset)
        {
            _storage.Add(idPreset, dataPreset);
        }

        public IFiltersGroupDTO GetPreset(int idPreset)
        {
            return _storage.GetValue(idPreset);
        }

        public IFiltersGroupDTO GetPresetByUuid(string uuid)
        {
            return _storage.GetPreset(uuid);
        }

        public IEnumerable<GroupPreset> GetGroups()
        {
            return _storageGroupPreset.GetAllGroupPresets();
        }

        public void UpdatePresetFavorite(string uuid, bool isFavorite)
        {
            _storage.UpdatePresetFavorite(uuid, isFavorite);
        }
        private bool ValidateCanAddPreset(DictionaryNode rootNode)
        {
            bool result = false;
            DictionaryNode dictionaryNode = rootNode.GetDictionaryNode("CreationInfo");

            if (dictionaryNode == null)
            {
                result = true;
            }
            else
            {
                var presetVersionString = dictionaryNode.GetValueStringNode("Version");

                if (Version.TryParse(presetVersionString, out Version presetVersion))
                {
                    result = presetVersion <= _currentAppVersion;
                }
            }

            return result;
        }

        private IFiltersGroupDTO LoadPreset(string path, string presetName, int idGroup, bool isComposite = false)
        {
            IFiltersGroupDTO data = null;
            
            // A path whose name is only an extension, or that ends in a separator, gives an empty
            // name and is skipped without touching the file.
            if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(path)))
            {
                return null;
            }

            try
            {
                DictionaryNode rootNode = _presetLoader.LoadPreset(path);

                if (ValidateCanAddPreset(rootNode))
                {
                    // The file path and composite flag are set after deserialization, so later
                    // copy and delete calls know whether to act on the file or on its bundle
                    // folder.
                    data = _presetDeserializer.GetPreset(rootNode, path, presetName, idGroup);
                    data.PresetFilePath = path;
                    data.IsCompositePreset = isComposite;
                }
            }
            catch
            {

            }

            return data;
        }

        public int GetPresetPositionInGroup(string uuid, int idGroup)
        {
            return _storage.GetPresetPositionInGroup(uuid, idGroup);
        }

        public AddPresetGroupResult AddNewGroup(string fileName)
        {
            // Missing file, an extension not in the pack list, and failed extraction all return id
            // -1 with AddPresetsResultEnum.None.
            var result = new AddPresetGroupResult(-1, AddPresetsResultEnum.None);
            if (!File.Exists(fileName))
            {
                return result;
            }

            var extension = Path.GetExtension(fileName);

            if (!_supportedPresetPackFileExtensions.Contains(extension))
            {
                return result;
            }

            // The pack is extracted into the external folder under the archive's name without
            // extension, so a second import of the same archive name extracts into the same folder
            // and overwrites files there.
            var safetyPath = Path.Combine(_externalPresetsPath, Path.GetFileNameWithoutExtension(fileName));

            if (!UnZipGroupFile(fileName, safetyPath))
            {
                return result;
            }

            GroupPreset group = null;
            var idGroup = AddGroupPreset(safetyPath);

            // When the group is not added, the existing group with the same resolved name is
            // looked up and its id reused; if none exists the id stays -1 and presets load under
            // -1.
            if (idGroup == -1)
            {
                group = _storageGroupPreset.GetGroup(GetGroupName(safetyPath));
                if (group != null)
                {
                    idGroup = group.Id;
                }
            }
            else
            {
                group = _storageGroupPreset.GetGroupPreset(idGroup);
            }

            var addResult = LoadPresetsFromFolder(safetyPath, idGroup);
            result = new AddPresetGroupResult(idGroup, addResult);

            // A pack that yields no loadable preset has its group removed again, which also
            // deletes its extracted folder.
            if (addResult == AddPresetsResultEnum.NoneOfPresetsAdded && group != null)
            {
                DeleteGroup(group);
            }

            return result;
        }

        public void CopyPreset(IFiltersGroupDTO preset, string newPlacePath)
        {
            // For a composite preset the plist sits in the Contents folder, so its parent is the
            // bundle folder that is copied as a whole.
            var filePath = Path.GetDirectoryName(preset.PresetFilePath);

            if(preset.IsCompositePreset)
            {
               var fullPath = Path.Combine(filePath,@"..");
               // The plist's place inside the copied bundle is passed to the folder copy and then
               // becomes the target that TryExportPreset writes, replacing the copied plist with
               // one that has a new uuid.
               var path = Path.Combine(newPlacePath, _contentPresetDirectory, Path.GetFileName(preset.PresetFilePath));

                FileSystemHelper.DirectoryCopy(Path.GetFullPath(fullPath), newPlacePath, true, new[] { path });

                newPlacePath = path;
            }

            TryExportPreset(preset, newPlacePath);
        }

        public void DeletePreset(IFiltersGroupDTO preset)
        {
            var filePath = Path.GetDirectoryName(preset.PresetFilePath);
            // A composite preset is deleted with its whole bundle folder, a plain one as a single
            // file. The catalogue entry is removed only after deletion succeeds, so an exception
            // leaves it listed.
            if (preset.IsCompositePreset)
            {
                Directory.Delete(Path.GetFullPath(Path.Combine(filePath, @"..")), true);
            }
            else
            {
                File.Delete(preset.PresetFilePath);
            }

            _storage.RemovePreset(preset);
        }

        public void DeleteGroup(GroupPreset group)
        {
            // The group and its presets leave the catalogue first; the folder is removed
            // afterwards and may stay on disk if it is in use.
            _storageGroupPreset.Remove(group);
            _storage.RemovePresetsByGroup(group.Id);

            // When PathToPresetsGroup is a rooted path, Path.Combine returns it unchanged and the
            // external folder prefix has no effect.
            var path = Path.Combine(_externalPresetsPath, group.PathToPresetsGroup);
            DeletePresetPackFolder(path);
        }

        private void DeletePresetPackFolder(string path)
        {
            try
            {
                // Deletion is attempted only when every file inside can be opened exclusively; an
                // IOException during deletion is swallowed and the folder stays.
                if (!IsFilesInFolderLocked(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (IOException exception)
            {
                // ignored

            }
        }

        private bool IsFilesInFolderLocked(string path)
        {
            bool result = false;
            if (Directory.Exists(path))
            {

                var directory = new DirectoryInfo(path);

                // Any file in use makes the folder locked.
                result = directory.GetFiles("*.*", SearchOption.AllDirectories).Any(IsFileLocked);
            }

            return result;
        }

        private bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                // Opening with FileShare.None fails with IOException while any other handle is
                // open on the file, which is read as locked.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                stream?.Close();
            }

            return false;
        }

        private bool UnZipGroupFile(string sourceArchiveFileName, string destination)
        {
            try
            {
                if (!Directory.Exists(destination))
                {
                    Directory.CreateDirectory(destination);
                }

                // The root always ends with a separator before the prefix check, so a destination
                // Pack does not accept an entry resolving into a sibling folder Pack2.
                var destinationRoot = Path.GetFullPath(destination);
                if (!destinationRoot.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                {
                    destinationRoot += Path.DirectorySeparatorChar;
                }

                using (var archive = ZipFile.Open(sourceArchiveFileName, ZipArchiveMode.Read, Encoding.UTF8))
                {
                    // Entries with zero length, including folder entries, are skipped, so empty
                    // files in the archive are not created.
                    foreach (var entry in archive.Entries.ToList())
                    {
                        if (entry.Length == 0)
                        {
                            continue;
                        }
                        
                        // Entry names are cleaned first and the combined path is fully resolved,
                        // so an entry containing .. segments resolves to its real place before the
                        // check below.
                        var destinationFileName = Path.GetFullPath(Path.Combine(destinationRoot, ReplaceIllegalCharters(entry.FullName)));

                        // Entries that resolve outside the destination root are skipped rather
                        // than failing the whole extraction.
                        if (!destinationFileName.StartsWith(destinationRoot, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        var directoryName = Path.GetDirectoryName(destinationFileName);

                        if (!Directory.Exists(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }

                        // Files under __MACOSX folders are not extracted, although their folder
                        // was already created above; existing files are overwritten.
                        if (!destinationFileName.Contains("__MACOSX"))
                        {
                            entry.ExtractToFile(destinationFileName, true);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure is logged and reported as false; files extracted before the failure
                // remain in the destination.
                Log.Warning(ex);
            }

            return false;
        }

        private string ReplaceIllegalCharters(string pathName)
        {
            // Question marks, colons and invalid path characters are each replaced with an
            // underscore, so a:b?.png becomes a_b_.png; path separators are kept and entry
            // subfolders survive.
            var forbiddenChars = @"?:" + new string(Path.GetInvalidPathChars());

            var rg = new Regex($"[{Regex.Escape(forbiddenChars)}]");
            return rg.Replace(pathName, "_");
        }

        public IEnumerable<IFiltersGroupDTO> GetPresetsGroup(int idGroup)
        {
            return _storage.GetPresetsGroup(idGroup);
        }

        #region Save
        internal IFiltersGroupDTO SaveToFile(IFiltersGroupDTO preset)
        {
            var presetName = preset.Name;
            // Only the top level of the user folder is listed; the list is null when the folder
            // had to be created, which makes every name count as free.
            var files = OpenOrCreateFolder(_userPresetsPath);
            ushort i = 1;
            // A taken name gets a counter appended: with Sunset already present the next tries are
            // Sunset1, Sunset2 and so on until one is free.
            while (FileIsExists(files, _userPresetsPath, presetName))
            {
                presetName = $"{preset.Name}{i++}";
            }

            preset.Name = presetName;
            var presetFileName = presetName + _presetFileExtension;

            // The serializer receives the Contents folder of a would-be bundle; if it reports
            // resources the plist is written there as the preset file and the preset is composite,
            // otherwise it is written as a single file in the user folder.
            var resDirPath = Path.Combine(_userPresetsPath, presetFileName, _contentPresetDirectory);

            var result = _presetSerializer.Serialize(preset, preset.Priority, resDirPath);

            var filePath = Path.Combine(resDirPath, _filePresetInfo+ _presetFileExtension);
            var isCompositePreset = true;

            if (!result.HasResources)
            {
                resDirPath = _userPresetsPath;
                filePath = Path.Combine(_userPresetsPath, presetFileName);
                isCompositePreset = false;
            }

            try
            {
                using (var stream = File.Open(filePath, FileMode.OpenOrCreate))
                {
                    PList.Save(result.Preset, stream, PListFormat.Xml);
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                System.Windows.MessageBox.Show(TranslatorExtension.Translate("Error, look is not saved.") + "\n" + ex.Message, TranslatorExtension.Translate("<AppName>"));
                return null;
            }

            // The saved file is loaded back into the user group, so the returned preset carries
            // its file path and composite flag as they now are on disk.
            return LoadPreset(filePath, preset.Name, (int)GroupsPresetEnum.UserGroup, isCompositePreset);
        }

        internal bool TryExportPreset(IFiltersGroupDTO preset, string destinationPath)
        {
            if (preset is null || string.IsNullOrEmpty(destinationPath))
            {
                return false;
            }

            try
            {
                DictionaryNode rootNode;

                using (var stream = File.OpenRead(preset.PresetFilePath))
                {
                    rootNode = PList.Load(stream) as DictionaryNode;

                    // The exported copy gets a fresh uuid so it does not carry the source preset's
                    // identity; the rest of the plist is written unchanged.
                    rootNode["uuid"] = new StringNode(_numGenerator.GetNextGUID());

                }

                if (rootNode != null)
                {
                    // FileMode.Create replaces any existing file at the destination.
                    using (var stream = File.Open(destinationPath, FileMode.Create))
                    {
                        PList.Save(rootNode, stream, PListFormat.Xml);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                System.Windows.MessageBox.Show(TranslatorExtension.Translate("Error, look is not saved.") + "\n" + ex.Message, TranslatorExtension.Translate("<AppName>"));
                return false;
            }

            return true;
        }

        private IEnumerable<string> OpenOrCreateFolder(string path)
        {
            var directory = new List<string>();
            if (Directory.Exists(path))
            {
                directory.AddRange(Directory.EnumerateFiles(path));
                return directory;
            }

            Directory.CreateDirectory(path);
            // null instead of an empty list tells FileIsExists that the folder was just created
            // and holds nothing.
            return null;
        }

        private bool FileIsExists(IEnumerable<string> filesPath, string userPresetsPath, string fileName)
        {
            // no files?
            if (filesPath == null)
                return false;
            
            // direcory with .pset extension in users preset  folder
            var directoryPresetPath = Path.Combine(userPresetsPath, fileName + _presetFileExtension);
            // A bundle folder with the same name also counts as taken, since a plain file and a
            // bundle of one name would share a path.
            if (Directory.Exists(directoryPresetPath))
            {
                return true;
            }

            // Names are compared case-sensitively without extension, so Sunset.png also blocks
            // Sunset.
            return filesPath.Any(path => Path.GetFileNameWithoutExtension(path).Equals(fileName));
        }

        #endregion

        #region Plugin load presets
        private void SerializePresetForPlugin()
        {
            // The serializer is resolved from the container on each call, and only the standard
            // group's presets are handed over, along with the group collection.
            var srl = IOContainer.Instance.Resolve<SerializePresetForPlugin>();
            var presets = GetPresetsGroup((int)GroupsPresetEnum.StandartGroup);

            srl.Serialize(presets, _storageGroupPreset);
        }
        #endregion

    }
}
