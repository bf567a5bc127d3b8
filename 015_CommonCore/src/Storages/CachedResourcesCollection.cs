/*
 * Keeps an in-memory list of key-to-resource-name pairs and turns names or keys into full file
 * paths under PathToResources. Lookups scan the list in order and return the first match, or an
 * empty string when nothing matches. Adding an entry copies the current list, appends the new pair
 * and swaps in a new read-only wrapper. When a name or key is not in the list, path resolution
 * checks the disk instead and returns a path only if that file exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Common.Core.DataModels;
using Common.MVVM.Extensions;

namespace Common.Core.Storages
{
    public class CachedResourcesCollection
    {
        public string PathToResources { get; }
        /// <summary>
        /// The field is reassigned on each add rather than having its list changed in place.
        /// </summary>
        private ReadOnlyCollection<CacheInfo> _cachedResourcesNames;

        public CachedResourcesCollection(string pathToResources)
        {
            PathToResources = pathToResources;
            _cachedResourcesNames = new ReadOnlyCollection<CacheInfo>(new List<CacheInfo>());
        }

        public IReadOnlyCollection<CacheInfo> GetList()
        {
            return _cachedResourcesNames.ToExtendedReadOnly();
        }

        public string GetResourceNameByKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;

            // A null or empty key returns an empty string before the search, and a missing key
            // also returns an empty string, never null.
            var cachedInfo = _cachedResourcesNames?.FirstOrDefault(x => x.Key == key);

            if (cachedInfo == null)
                return string.Empty;

            return cachedInfo.ResourceName;
        }

        public string GetKeyByResourceName(string resourceName)
        {
            if (string.IsNullOrEmpty(resourceName))
                return string.Empty;

            var cachedInfo = _cachedResourcesNames?.FirstOrDefault(x => x.ResourceName == resourceName);

            if (cachedInfo == null)
                return string.Empty;

            return cachedInfo.Key;
        }

        public bool AddResource(string key, string resourceName)
        {
            // Only the key is checked for duplicates. A null or empty key always passes here,
            // because the lookup returns an empty string for it.
            var current = GetResourceNameByKey(key);
            if (!string.IsNullOrEmpty(current))
                return false;

            var updated = _cachedResourcesNames.ToList();
            updated.Add(new CacheInfo(key, resourceName));
            _cachedResourcesNames = updated.AsReadOnly();

            return true;
        }

        public string GetFullPathToResource(string resourceName)
        {
            var fullPath = string.Empty;

            // A listed name is combined with PathToResources without checking that the file
            // exists. An unlisted name resolves only if a file with that name exists in the
            // folder.
            var cachedInfo = _cachedResourcesNames?.FirstOrDefault(x => x.ResourceName == resourceName);
            if (cachedInfo == null)
            {
                fullPath = TryGetFullPathForAbsentInCollectionFile(resourceName);
            }
            else
            {
                fullPath = GetFullPath(cachedInfo.ResourceName);
            }

            return fullPath;
        }

        public string GetFullPathToResourceByKey(string key)
        {
            var fullPath = string.Empty;
            if (string.IsNullOrEmpty(key))
                return string.Empty;

            var cachedInfo = _cachedResourcesNames?.FirstOrDefault(x => x.Key == key);
            if (cachedInfo == null)
            {
                // An unregistered key is treated as a file name and looked up on disk.
                fullPath = TryGetFullPathForAbsentInCollectionFile(key);
            }
            else
            {
                fullPath = GetFullPathToResource(cachedInfo.ResourceName);
            }

            return fullPath;
        }

        public string GetFullPath(string resourceName)
        {
            // Only the file-name part is kept, so "sub\a.png" becomes PathToResources\a.png.
            return Path.Combine(PathToResources, Path.GetFileName(resourceName));
        }

        public string CreateNewCachePath(string fileExtension)
        {
            // Builds a random GUID name plus the extension, which should include its dot, such as
            // ".png". The path is not added to the list.
            return Path.Combine(PathToResources, Guid.NewGuid() + fileExtension);
        }

        private string TryGetFullPathForAbsentInCollectionFile(string file)
        {
            var fullPath = string.Empty;

            var fileName = Path.GetFileName(file);
            // Path.GetFileName gives null for null and an empty string for a trailing separator,
            // and both end here.
            if (string.IsNullOrEmpty(fileName))
                return string.Empty;

            fullPath = GetFullPath(fileName);

            if (!File.Exists(fullPath))
                return string.Empty;

            return fullPath;
        }
    }
}
