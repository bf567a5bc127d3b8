/*
 * A static catalog of DCP camera profiles that builds all its state once, in the static
 * constructor, before any member is used. It finds the Adobe camera-profile root, falling back to
 * a Lightroom Resources\CameraProfiles folder, then indexes standard profile files and
 * camera-specific folders by canonized name, lists the app's recent-profile folder, and loads the
 * saved default-profile XML. Camera lookups canonize name plus model, expand the result into
 * synonyms through DCPHelper, and match those synonyms against the indexes. User profiles are
 * copied, or extracted from a DNG, into the recent folder and tracked in memory. Defaults map
 * canonized camera names to profile names and are written back to XML after every change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Common.Core.DataModels;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Unity;

namespace Common.Core.Storages
{
    public static class DcpFilesCollection
    {
        private static readonly string _dcpFileExtension = ".dcp";
        private static readonly string _defaultProfilesSettingsFile = "DefaultCameraProfiles.xml";
        /// <summary>
        /// Path fragments carry trailing backslashes and are joined with Path.Combine onto special
        /// folders.
        /// </summary>
        private static readonly string _adobeCameraProfilesPathAddition = "Adobe\\CameraRaw\\CameraProfiles\\";
        private static readonly string _adobeAdobeStandardPathAddition = "Adobe Standard\\";
        private static readonly string _adobeCameraSpecificPathAddition = "Camera\\";
        private static readonly string _recentCameraProfilesPathAddition = "Data\\CameraProfiles\\";
        private static readonly string _adobeAdobeStandardNameAddition = "Adobe Standard";
        private static readonly string _adobeCameraDefaultNameAddition = "Camera Default";
        /// <summary>
        /// Canonized once in Init so that GetStandardProfiles builds its lookup keys in the same
        /// form as the _standardProfiles keys.
        /// </summary>
        private static string _adobeAdobeStandardNameAdditionCanonized;
        private static string _adobeCameraDefaultNameAdditionCanonized;
        private static string _defaultsPath;
        /// <summary>
        /// Root of the Adobe camera-profile tree; _standardPath and _specificPath are built from
        /// it, and GetProfileName uses it as a prefix test.
        /// </summary>
        private static string _standardPathesStart;
        private static string _standardPath;
        private static string _specificPath;
        private static string _userPath;
        private static string _recentPath;
        /// <summary>
        /// Canonized camera name or synonym mapped to a profile name, which GetDefaultProfile
        /// compares against file names without their extension.
        /// </summary>
        private static Dictionary<string, string> _defaultProfiles;
        /// <summary>
        /// Canonized file name, extension included, mapped to the full path of a profile in the
        /// Adobe Standard folder.
        /// </summary>
        private static Dictionary<string, string> _standardProfiles;
        /// <summary>
        /// Canonized camera folder name mapped to the full path of that camera-specific folder.
        /// </summary>
        private static Dictionary<string, string> _specificPathes;
        /// <summary>
        /// Full paths of the .dcp files in the app's recent-profile folder.
        /// </summary>
        private static List<string> _recentProfiles;

        /// <summary>
        /// An empty path stands for the built-in default profile; GetProfileName turns an empty
        /// path back into SydalinDefaultProfileName.
        /// </summary>
        public static string SydalinDefaultProfilePath => string.Empty;
        public static string SydalinDefaultProfileName => "Sydalin Default".Translate();

        /// <summary>
        /// Any exception thrown here surfaces as a TypeInitializationException, and the class
        /// cannot be used afterwards.
        /// </summary>
        static DcpFilesCollection()
        {
            Init();
        }

        /// <summary>
        /// Paths must be resolved before the indexes are filled. Loading runs before saving, so the
        /// file is rewritten from what was loaded, without duplicate keys or empty names. If
        /// loading fails, the dictionary stays empty and an empty list is what gets written.
        /// </summary>
        private static void Init()
        {
            InitPathes();
            _adobeAdobeStandardNameAdditionCanonized = DCPHelper.GetCanonizedDcpName(_adobeAdobeStandardNameAddition);
            _adobeCameraDefaultNameAdditionCanonized = DCPHelper.GetCanonizedDcpName(_adobeCameraDefaultNameAddition);
            _defaultProfiles = new Dictionary<string, string>();
            _standardProfiles = new Dictionary<string, string>();
            _specificPathes = new Dictionary<string, string>();
            _recentProfiles = new List<string>();
            InitStandardProfiles();
            InitSpecificPathes();
            InitRecentProfiles();
            LoadDefaultProfiles();
            SaveDefaultProfiles();
        }

        /// <summary>
        /// Trims the camera name and then the model off the front of Adobe profile names. For
        /// example, "Canon EOS 5D Mark II Adobe Standard.dcp" with camera "Canon" and model "EOS 5D
        /// Mark II" becomes "EOS 5D Mark II Adobe Standard" and then "Adobe Standard". If trimming
        /// leaves nothing, the full file name is returned.
        /// </summary>
        public static string GetProfileName(string path, string cameraName, string cameraModel)
        {
            if (string.IsNullOrEmpty(path))
                return SydalinDefaultProfileName;
            string profileName = Path.GetFileNameWithoutExtension(path);
            // Files outside the Adobe root, such as recent user profiles, keep their plain file
            // name.
            if (!path.StartsWith(_standardPathesStart, StringComparison.CurrentCultureIgnoreCase))
                return profileName;
            if (string.IsNullOrEmpty(cameraName))
                return profileName;
            string name = profileName;
            // The prefix test is case-insensitive through ToLower, and the cut is made at the
            // caller's string length.
            if (name.ToLower().StartsWith(cameraName.ToLower()))
                name = name.Substring(cameraName.Length, name.Length - cameraName.Length).Trim();
            if (string.IsNullOrEmpty(cameraModel))
                return name;
            if (name.ToLower().StartsWith(cameraModel.ToLower()))
                name = name.Substring(cameraModel.Length, name.Length - cameraModel.Length).Trim();
            return string.IsNullOrEmpty(name) ? profileName : name;
        }

        /// <summary>
        /// For each synonym, this adds the matching "Adobe Standard" profile, then the "Camera
        /// Default" profile, then every .dcp file in that camera's specific folder, in that order.
        /// An empty canonized name gives an empty list.
        /// </summary>
        public static List<string> GetStandardProfiles(string cameraName, string cameraModel)
        {
            List<string> retVal = new List<string>();
            string canonizedCameraName = DCPHelper.GetCanonizedDcpName(cameraName + cameraModel);
            if (string.IsNullOrEmpty(canonizedCameraName))
                return retVal;
            var synonyms = DCPHelper.GetDcpSynonymsForName(canonizedCameraName);
            foreach (var synonym in synonyms)
            {
                // These keys match _standardProfiles only when canonizing a whole file name gives
                // the same text as joining the canonized camera name, the canonized suffix and the
                // extension.
                string adobeStandard = synonym + _adobeAdobeStandardNameAdditionCanonized + _dcpFileExtension;
                string cameraDefault = synonym + _adobeCameraDefaultNameAdditionCanonized + _dcpFileExtension;
                if (_standardProfiles.ContainsKey(adobeStandard))
                {
                    retVal.Add(_standardProfiles[adobeStandard]);
                }
                if (_standardProfiles.ContainsKey(cameraDefault))
                {
                    retVal.Add(_standardProfiles[cameraDefault]);
                }
                if (_specificPathes.ContainsKey(synonym))
                {
                    retVal.AddRange(GetDcpFilesFromFolder(_specificPathes[synonym]));
                }
            }
            return retVal;
        }

        public static List<string> GetRecentProfiles()
        {
            // Returns a copy, so callers cannot change the internal list.
            return _recentProfiles.ToList();
        }

        /// <summary>
        /// Places the profile in the recent folder under its original base name; for a DNG, the
        /// profile is extracted instead of copied. Returns the new path, or an empty string if
        /// extraction fails. Exceptions from File.Copy are not caught here.
        /// </summary>
        public static string AddUserProfile(string path, bool isDNG = false)
        {
            string newPath = GetUserDcpPath(path);
            if (isDNG)
            {
                if (!CreateDcpFromDng(path, newPath))
                    return string.Empty;
            }
            else
            {
                CopyDcpToRecent(path, newPath);
            }
            AddToRecent(newPath);
            return newPath;
        }

        /// <summary>
        /// A file that is already missing counts as removed and is dropped from the list. If the
        /// delete fails, the list entry stays and the method returns false.
        /// </summary>
        public static bool RemoveUserProfile(string path)
        {
            bool retVal = true;
            if(File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception)
                {
                    retVal = false;
                }
            }
            if(retVal)
                RemoveFromRecent(path);
            return retVal;
        }

        private static string GetUserDcpPath(string path)
        {
            // For example, "C:\x\My.dng" becomes "<recent folder>\My.dcp". The "DCP" fallback
            // applies only when GetFileNameWithoutExtension returns null, which happens for a null
            // path.
            return Path.Combine(_recentPath, (Path.GetFileNameWithoutExtension(path) ?? "DCP") + _dcpFileExtension);
        }

       private static void AddToRecent(string newPath)
        {
            // Membership uses the list's default string equality, so it is case-sensitive, unlike
            // CopyDcpToRecent.
            if (!_recentProfiles.Contains(newPath))
                _recentProfiles.Add(newPath);
        }

        private static void RemoveFromRecent(string path)
        {
            if (_recentProfiles.Contains(path))
                _recentProfiles.Remove(path);
        }

        private static void CopyDcpToRecent(string path, string newPath)
        {
            // A profile already in the recent folder is not copied onto itself; File.Copy
            // overwrites any other file with the same name.
            if (path.Equals(newPath, StringComparison.CurrentCultureIgnoreCase))
                return;
            File.Copy(path, newPath, true);
        }

        private static bool CreateDcpFromDng(string dngPath, string dcpPath)
        {
            // An old file at the target is removed first; if it cannot be deleted, extraction is
            // not attempted.
            if (File.Exists(dcpPath))
            {
                try
                {
                    File.Delete(dcpPath);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return DCPHelper.GetExtractedDcpProfileFromDng(dngPath, dcpPath);
        }

        /// <summary>
        /// Stores the choice under every synonym of the camera, or removes it under every synonym
        /// when profileName is empty, and saves at once.
        /// </summary>
        public static void SetAsDefault(string profileName, string cameraName, string cameraModel)
        {
            string canonizedCameraName = DCPHelper.GetCanonizedDcpName(cameraName + cameraModel);
            if (string.IsNullOrEmpty(canonizedCameraName))
                return;
            var synonyms = DCPHelper.GetDcpSynonymsForName(canonizedCameraName);
            foreach (var synonym in synonyms)
            {
                if (string.IsNullOrEmpty(profileName))
                {
                    _defaultProfiles.Remove(synonym);
                }
                else
                {
                    if (_defaultProfiles.ContainsKey(synonym))
                        _defaultProfiles[synonym] = profileName;
                    else
                        _defaultProfiles.Add(synonym, profileName);
                }
            }
            SaveDefaultProfiles();
        }

        /// <summary>
        /// Resolves the stored default name to a full path, searching standard profiles first and
        /// recent profiles second, by exact file name without extension. If neither holds a match,
        /// the bare stored name is returned. Only the canonized name itself is looked up, not its
        /// synonyms. An unknown camera gives the empty default path.
        /// </summary>
        public static string GetDefaultProfile(string cameraName, string cameraModel)
        {
            string canonizedCameraName = DCPHelper.GetCanonizedDcpName(cameraName + cameraModel);
            if (string.IsNullOrEmpty(canonizedCameraName))
                return SydalinDefaultProfilePath;
            string dcp = _defaultProfiles.ContainsKey(canonizedCameraName) ? _defaultProfiles[canonizedCameraName] : SydalinDefaultProfilePath;
            if (!string.IsNullOrEmpty(dcp))
            {
                var standardProfiles = GetStandardProfiles(cameraName, cameraModel);
                var recentProfiles = GetRecentProfiles();
                var standardPath = standardProfiles.FirstOrDefault(x => Path.GetFileNameWithoutExtension(x) == dcp);
                if (standardPath != null)
                    return standardPath;
                var recentPath = recentProfiles.FirstOrDefault(x => Path.GetFileNameWithoutExtension(x) == dcp);
                if (recentPath != null)
                    return recentPath;

            }
            return dcp;
        }

        /// <summary>
        /// IPathsProvider must be registered in IOContainer before the class is first used. The
        /// recent folder is created here so that later copies and extractions into it have a
        /// target.
        /// </summary>
        private static void InitPathes()
        {
            InitCameraProfilesPath();
            string cachePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            _standardPath = Path.Combine(_standardPathesStart, _adobeAdobeStandardPathAddition);
            _specificPath = Path.Combine(_standardPathesStart, _adobeCameraSpecificPathAddition);
            _userPath = Path.Combine(cachePath, _adobeCameraProfilesPathAddition);
            var pathProvider = IOContainer.Instance.Resolve<IPathsProvider>();
            _recentPath = Path.Combine(pathProvider.GetAppSettingsFolder(), _recentCameraProfilesPathAddition);
            _defaultsPath = Path.Combine(pathProvider.GetAppSettingsFolder(), _defaultProfilesSettingsFile);
            if (!Directory.Exists(_recentPath))
                Directory.CreateDirectory(_recentPath);
        }

        /// <summary>
        /// If the common application data folder has no Adobe profile tree, Program Files\Adobe is
        /// searched. The loop keeps the last Lightroom folder that has a Resources subfolder. When
        /// nothing is found, the root keeps the missing common path, so the standard and specific
        /// indexes stay empty.
        /// </summary>
        private static void InitCameraProfilesPath()
        {
            _standardPathesStart = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), _adobeCameraProfilesPathAddition);
            if (Directory.Exists(_standardPathesStart))
                return;
            string adobeFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Adobe");
            if (!Directory.Exists(adobeFolderPath))
                return;
            var lightRoomFolders = Directory.GetDirectories(adobeFolderPath, "*Lightroom*");
            if (lightRoomFolders.Count() == 0)
                return;
            string resourceFolderPath = String.Empty;
            for (int i = 0; i < lightRoomFolders.Count(); i++)
            {
                var resourceFolder = Directory.GetDirectories(lightRoomFolders[i], "Resources");
                if (resourceFolder.Count() == 0)
                    continue;
                resourceFolderPath = resourceFolder[0];
            }
            if(string.IsNullOrEmpty(resourceFolderPath))
                return;
            var standardCameraResourcePath = Directory.GetDirectories(resourceFolderPath, "CameraProfiles");
            if (standardCameraResourcePath.Count() == 0)
                return;
            _standardPathesStart = standardCameraResourcePath[0];
        }

        private static void InitStandardProfiles()
        {
            if (!Directory.Exists(_standardPath))
                return;
            // Only files directly in the folder are indexed; the key comes from FileInfo.Name,
            // which includes the extension.
            var files = GetDcpFilesFromFolder(_standardPath);
            foreach (var filePath in files)
            {
                string key = DCPHelper.GetCanonizedDcpName((new FileInfo(filePath)).Name);
                _standardProfiles.Add(key, filePath);
            }
        }

        private static void InitSpecificPathes()
        {
            if (!Directory.Exists(_specificPath))
                return;
            // Each immediate subfolder is one camera; its name, once canonized, is the lookup key.
            var directories = Directory.GetDirectories(_specificPath);
            foreach (var dir in directories)
            {
                string key = DCPHelper.GetCanonizedDcpName((new DirectoryInfo(dir)).Name);
                _specificPathes.Add(key, dir);
            }
        }

        private static void InitRecentProfiles()
        {
            // The recent list is rebuilt from the folder's contents, so user profiles persist
            // across runs as files.
            _recentProfiles.AddRange(GetDcpFilesFromFolder(_recentPath));
        }

        /// <summary>
        /// Not recursive. A missing folder yields an empty sequence instead of an exception.
        /// </summary>
        private static IEnumerable<string> GetDcpFilesFromFolder(string path)
        {
            if (!Directory.Exists(path))
                return Array.Empty<string>();
            return Directory.GetFiles(path, "*" + _dcpFileExtension);
        }

        private static void LoadDefaultProfiles()
        {
            if (!File.Exists(_defaultsPath))
                return;
            try
            {
                var loaded = File.ReadAllText(_defaultsPath).FromXmlString<List<DCPDefault>>();
                _defaultProfiles.Clear();
                foreach (var def in loaded)
                {
                    // When the XML holds duplicate keys, the first entry wins, and entries with an
                    // empty file name are skipped.
                    if (!_defaultProfiles.ContainsKey(def.CanonizedCameraNameModel))
                    {
                        if(!string.IsNullOrEmpty(def.DefaultDcpFileName))
                            _defaultProfiles.Add(def.CanonizedCameraNameModel, def.DefaultDcpFileName);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }
        }

        /// <summary>
        /// Serializes the whole dictionary each time; write or serialize failures are only logged.
        /// </summary>
        private static void SaveDefaultProfiles()
        {
            try
            {
                var toSave = new List<DCPDefault>();
                foreach (var kvp in _defaultProfiles)
                {
                    toSave.Add(new DCPDefault(kvp.Key, kvp.Value));
                }
                var str = toSave.ToXmlString();
                File.WriteAllText(_defaultsPath, str);
            }
            catch (Exception e)
            {
                Log.Warning(e);
            }
        }
    }
}
