/*
 * Keeps a per-document working folder under the application cache folder, and packs it into or
 * unpacks it from a zip document file. Init purges unlocked folders already in the cache, builds a
 * fresh folder named by a new Guid with Contents, History and resources subfolders, and holds an
 * exclusive lock file inside it until Dispose. Source images, compressed image buffers and masks
 * are copied into the resources folder, and copies made through the Add methods are recorded in a
 * CachedResourcesCollection. Saving zips the main plist, the history step files and the files
 * gathered in the temporary set; loading extracts a zip over the document folder and retakes the
 * lock.
 */
using Common.Core.Containers.Models;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Storages;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Document;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Media.Imaging;

namespace Common.Core.Managers
{
    /// <summary>
    /// Each instance owns one cache folder at a time, and the lock file stream it keeps open is
    /// what marks that folder as in use to the purges run by other instances.
    /// </summary>
    public class CacheManager: IDisposable, ICacheManager
    {
        /// <summary>
        /// These names build the on-disk layout and also the zip entry names in PackingDocument, so
        /// a document extracted into DocumentPath lands on the same paths
        /// InitCacheDocumentDirectories computes.
        /// </summary>
        public const string ContentDirectory           = "Contents";
        public const string HistoryDirectory           = "History";
        public const string MainFileDocumentName      = "Info.plist";
        /// <summary>
        /// The lock file is named after its folder plus this extension; TryRemoveDocumentDirectory
        /// rebuilds the name from the folder name in the same way.
        /// </summary>
        public const string LockExt = ".data";
        /// <summary>
        /// A mask is stored as its state Guid plus this extension, so each mask Guid maps to
        /// exactly one resources file.
        /// </summary>
        public const string MaskdataExt = ".miplcompressedmaskdata";
        public const string ImagedataExt = ".miplcompressedimagedata";

        /// <summary>
        /// Pointed at the current DocumentPath on every Init.
        /// </summary>
        readonly FiltersPreviewCollection _filtersPreviewCollection;

        public string ResourcesPath { get; protected set; }
        public string MainFileDocumentPath { get; protected set; }
        public string DocumentPath { get; protected set; }

        /// <summary>
        /// Replaced on each Init with a collection over the new resources folder, so entries from
        /// an earlier folder are not carried over.
        /// </summary>
        protected CachedResourcesCollection ResourcesCollection { get; private set; }

        protected string DocumentName { get; set; }
        protected string LockFilePath { get; set; }
        protected string HistoryPath { get; set; }
        protected string ContentPath { get; set; }

        protected readonly IPathsProvider PathsProvider;

        public IReadOnlyCollection<CacheInfo> CachedCollectionList => ResourcesCollection.GetList();

        /// <summary>
        /// Full paths of cache files that PackingDocument writes under the resources entry;
        /// replaced by Init and emptied by CleanCacheBeforeSave.
        /// </summary>
        private HashSet<string> _temporaryCollection;
        /// <summary>
        /// Opened with FileShare.None; while it stays open, other instances cannot open the lock
        /// file, so their purge keeps this folder.
        /// </summary>
        private FileStream _lockFileStream;
        /// <summary>
        /// Static, so every instance in the process takes turns for Init and for the purge in
        /// CleanCacheDirectory.
        /// </summary>
        private static readonly object InitLock = new object();

        public CacheManager(IPathsProvider pathsProvider, FiltersPreviewCollection previewCollection)
        {
            _filtersPreviewCollection = previewCollection;
            // Init runs inside the constructor and reads the cache folder, the history extension
            // and the resources folder name from the provider, so the provider is assigned first.
            PathsProvider = Infrastructure.Extensions.CommonTypesExtensions.OrThrowIfNull(pathsProvider, "pathsProvider");
            Init();
        }

        #region ICacheManager implementation

        public string GetNameHistoryStepFile(string nameHistoryStep)
        {
            // The step name plus the provider's history extension under HistoryPath;
            // PackingDocument finds steps by that same extension.
            var fileName = nameHistoryStep + PathsProvider.HistoryStepExtension;
            return Path.Combine(HistoryPath, fileName);
        }
        
        public List<byte> GetCompressData(string pathToFile, CancellationToken cancellationToken)
        {
            List<byte> imageData = null;
			
            // A substring test, so any path containing the extension text is read; any other path
            // returns null without a cancellation check.
            if (pathToFile.Contains(ImagedataExt))
			{
				cancellationToken.ThrowIfCancellationRequested();
				// Cancellation is checked once before the read, not while it runs.
				imageData = LoadDocumentHelper.ReadFile(pathToFile);
			}

            return imageData;
        }
        
        public void AddLoadingCacheName(string sKey, string sValue)
        {
            AddCacheToResourcesCollection(sKey, sValue);
        }
   
        public string AddPreviewToFiltersPreviewCollection(uint idFilter, string cachePath, string pathToFile, BitmapSource texturePreview)
        {
            var fileName = _filtersPreviewCollection.AddImageExpanded(idFilter, cachePath, pathToFile, texturePreview);
            return fileName;
        }

        public string GetMaskCachedFile(Guid maskState)
        {
            // Builds the expected path whether or not the file exists; AddMaskToResources tests
            // that path to decide whether to write.
            return ResourcesCollection.GetFullPath(maskState + MaskdataExt);
        }

        public string AddMaskToResources(Guid maskState, List<byte> data)
        {
            var maskPath = string.Empty;
            // An empty Guid or null data writes nothing and returns an empty string; if a file for
            // the Guid already exists, it is kept as is and its path is returned.
            if ( maskState != Guid.Empty && data != null)
            {
                maskPath = GetMaskCachedFile(maskState);
                if (!File.Exists(maskPath))
                   SaveDocumentHelper.WriteFile(maskPath, data);
            }

            return maskPath;
        }

        public string SerializeCacheName(string cacheFileName)
        {
            // The directory is stripped, so a full cache path and a bare resource name resolve to
            // the same key.
            var fileName = Path.GetFileName(cacheFileName);
            return ResourcesCollection.GetKeyByResourceName(fileName);
        }

        public string GetCachedPathByFileName(string pathToFile)
        {
            return ResourcesCollection.GetResourceNameByKey(pathToFile);
        }

        public string AddImageFileToCache(string pathToFile, bool forceAdd = false)
        {
            var resourceName = string.Empty;
            // An empty or missing source file returns an empty string without touching the cache.
            if ( !string.IsNullOrEmpty(pathToFile) && File.Exists(pathToFile) )
            {
                resourceName = ResourcesCollection.GetFullPathToResourceByKey(pathToFile);
				// A new copy is made when there is no entry, when forceAdd is set, or when the
				// recorded copy has vanished; each case copies to a fresh cache name instead of
				// reusing the old one.
				if (string.IsNullOrEmpty(resourceName) | forceAdd || !File.Exists(resourceName))
				{
                    resourceName = ResourcesCollection.CreateNewCachePath(Path.GetExtension(pathToFile));
                    // Keyed by the source path, as the lookup above is, so the same file is cached
                    // once.
                    AddCacheToResourcesCollection(pathToFile, Path.GetFileName(resourceName));
		            File.Copy(pathToFile, resourceName);
                    // File.Copy keeps the source attributes, and File.Delete refuses read-only
                    // files, so resetting to Normal lets the later deletes of this copy go
                    // through.
                    File.SetAttributes(resourceName, FileAttributes.Normal);
		        }
            }

            // Returns the full cache path, whereas AddBracketToCache returns only the file name
            // for a new copy.
            return resourceName;
        }

        public virtual string AddInitialImageFileToCache(string pathToFile)
        {
            return AddImageFileToCache(pathToFile);
        }

        public string AddBracketToCache(string pathToFile)
        {
            var resourceName = string.Empty;
            if ( File.Exists(pathToFile) )
            {
				// Unlike AddImageFileToCache, this does not check that the recorded copy still
				// exists; a known key returns the stored name unchanged.
				resourceName = ResourcesCollection.GetResourceNameByKey(pathToFile);
                if (string.IsNullOrEmpty(resourceName))
                {
					resourceName = ResourcesCollection.CreateNewCachePath(Path.GetExtension(pathToFile));
					AddCacheToResourcesCollection(pathToFile, Path.GetFileName(resourceName));
					File.Copy(pathToFile, resourceName);
					File.SetAttributes(resourceName, FileAttributes.Normal);

					// A new copy returns just its file name, the same form GetResourceNameByKey
					// gives for a known key.
					resourceName = Path.GetFileName(resourceName);
				}
            }

            return resourceName;
        }

        public string AddMiplImageToCache(IMiplImage image)
        {
            // A null buffer leaves the cache untouched and returns an empty string.
            var buffer = image.GetCompressedData();
            var resourceName = string.Empty;
			
			if (buffer != null)
            {
				resourceName = ResourcesCollection.CreateNewCachePath(ImagedataExt);
				// There is no source file, so the entry is keyed by its own full cache path;
				// SerializeCacheName maps the file name back to that key.
				AddCacheToResourcesCollection(resourceName, Path.GetFileName(resourceName));
				SaveDocumentHelper.WriteFile(resourceName, buffer);
			}
				
            return resourceName;
        }

        public virtual void Dispose()
        {
            CleanCacheDirectory();
        }

        #endregion

        #region Temporary
        public void AddToTemporaryCollection(string cachedFileName)
        {
            if (!string.IsNullOrEmpty(cachedFileName))
                _temporaryCollection.Add(cachedFileName);
        }

        public void AddToTemporaryCollection(List<string> cachedFilesNames)
        {
            // A null list is ignored, and empty names inside it are skipped one by one.
            cachedFilesNames?.ForEach(fileName => AddToTemporaryCollection(fileName));
        }

        #endregion

        #region Cache

        public string GetPathFileByKey(string key)
        {
            return ResourcesCollection.GetFullPathToResourceByKey(key);
        }

        public string GetResourceNameByKey(string key)
        {
            return ResourcesCollection.GetResourceNameByKey(key);
        }

        public string GetFullPathToResource(string resourceName)
        {
            return ResourcesCollection.GetFullPathToResource(resourceName);
        }

        public List<byte> GetMaskFromResources(Guid fileName, CancellationToken cancellationToken)
        {
            // No existence check is made, so a Guid with no stored mask goes straight to the read.
            var partPath = GetMaskCachedFile(fileName);
            cancellationToken.ThrowIfCancellationRequested();
			return LoadDocumentHelper.ReadFile(partPath);
        }

        public virtual bool LoadDocumentFile(string fileName)
        {
            // Extracts into this document's own folder and retakes the lock afterwards.
            var result = LoadDocumentFile(fileName, DocumentPath, true);
            return result;
        }

        public bool SaveDocumentFile(string fileName, string singleHistoryGuid = "")
        {
            // For example, "a.doc" is first packed as "a.doc.tmp" next to it.
            var tempFileName = fileName + ".tmp";
            try
            {
                // Packed to a temporary file first, so the old file is replaced only after packing
                // succeeds. Any failure is logged and turned into false.
                PackingDocument(tempFileName, singleHistoryGuid);

                // File.Move fails when the target exists, so the old file is deleted first;
                // between the two calls no file exists under the name.
                if (File.Exists(fileName))
                    File.Delete(fileName);
                File.Move(tempFileName, fileName);
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                return false;
            }

            return true;
        }

        public void PackingDocument(string archiveName, string singleHistoryGuid = "")
        {
            // FileMode.Create truncates a temporary file left from an earlier attempt.
            using (var destinationStream = new FileStream(archiveName, FileMode.Create))
            using (var archive = new ZipArchive(destinationStream, ZipArchiveMode.Create))
            {
                // Content folder
                var entryName = ContentDirectory + "\\";
                // Names ending in a backslash form folder entries; the layout Contents\,
                // Contents\History\ and then the resources folder mirrors the disk, so extraction
                // rebuilds the same paths.
                archive.CreateEntry(entryName);
                // Throws if the plist has not been written, and SaveDocumentFile turns that into
                // false.
                archive.CreateEntryFromFile(MainFileDocumentPath, entryName + MainFileDocumentName);

                // History folder
                entryName += HistoryDirectory + "\\";
                archive.CreateEntry(entryName);
                var fileNames = Directory.GetFiles(HistoryPath, "*" + PathsProvider.HistoryStepExtension);

                // An empty Guid packs every step file; otherwise only the step whose name without
                // extension equals the Guid is packed.
                var enumerable = ( string.IsNullOrEmpty(singleHistoryGuid) ? fileNames : fileNames.Where(file => Path.GetFileNameWithoutExtension(file) == singleHistoryGuid) );

                foreach (var file in enumerable)
                {
                    archive.CreateEntryFromFile(file, entryName + Path.GetFileName(file));
                }

                entryName += PathsProvider.ResourcesDirectoryName + "\\";
                archive.CreateEntry(entryName);

                // Only files named in the temporary set are packed as resources, not the whole
                // resources folder, and files deleted since being added are skipped.
                foreach (var sDeletingFile in _temporaryCollection)
                {
                    if (File.Exists(sDeletingFile))
                        archive.CreateEntryFromFile(sDeletingFile, entryName + Path.GetFileName(sDeletingFile));
                }
            }
        }

        public void CleanCacheBeforeSave()
        {
            // Deletes only files lying directly in ContentPath, such as the plist, and leaves the
            // History and resources subfolders in place.
            RemoveAllFilesFromDirectory(ContentPath);
            _temporaryCollection.Clear();
        }

        /// <summary>
        /// Order matters: stale folders are purged first, then a fresh folder is made, and the lock
        /// file is created last so that the purge cannot delete it. Documents opening at the same
        /// time take turns, so one's purge never meets another's folder before its lock file.
        /// </summary>
        public void Init()
        {
            lock (InitLock)
            {
                _temporaryCollection = new HashSet<string>();
                CheckApplicationCache();
                InitCacheDocumentDirectories();
                // Created only after the folders exist, since it is given the resources path.
                ResourcesCollection = new CachedResourcesCollection(ResourcesPath);
                _filtersPreviewCollection.SetPathToCollection(DocumentPath);

                // CreateLockFile uses FileMode.CreateNew, which throws on an existing file, so it
                // is skipped if the lock file is already there.
                if ( !File.Exists(LockFilePath) )
                    CreateLockFile();
            }
        }

        public virtual ICacheManager RemoveTempFiles()
        {
            // The base version does nothing and returns itself so calls can be chained.
            return this;
        }

        protected virtual void InitCacheDocumentDirectories()
        {
            // A new Guid each time, so every Init moves the instance to a new folder.
            DocumentName = Guid.NewGuid().ToString();

            DocumentPath = Path.Combine(PathsProvider.GetCacheFolderPath(), DocumentName);
            // For example, the cache folder, then the Guid folder, then the Guid plus ".data"
            // inside it.
            LockFilePath = Path.Combine(DocumentPath, DocumentName + LockExt);
            ContentPath = Path.Combine(DocumentPath, ContentDirectory);
            MainFileDocumentPath = Path.Combine(ContentPath, MainFileDocumentName);
            HistoryPath = Path.Combine(ContentPath, HistoryDirectory);
            ResourcesPath = Path.Combine(HistoryPath, PathsProvider.ResourcesDirectoryName);

            // CreateDirectory makes all missing parents, so this one call creates the document,
            // Contents, History and resources folders.
            Directory.CreateDirectory(ResourcesPath);
        }

        protected virtual bool LoadDocumentFile(string fileName, string destinationDirectory, bool lockStream)
        {
            // The lock stream is closed first; while it stays open with FileShare.None, deleting
            // the folder would fail.
            DeleteUnLockFile();
            try
            {
                // ExtractToDirectory will not overwrite existing files, so the document folder is
                // cleared first; extraction then recreates it, and the lock file, deleted with it,
                // is created again.
                if ( lockStream && Directory.Exists(destinationDirectory) )
                    Directory.Delete(DocumentPath, true);

                ZipFile.ExtractToDirectory(fileName, destinationDirectory);
                if ( lockStream )
                    CreateLockFile();
            }
            catch ( Exception )
            {
                // Any failure while deleting, extracting or locking gives false, with nothing
                // logged.
                return false;
            }

            return true;
        }

        protected void AddCacheToResourcesCollection(string sKey, string resourceName)
        {
            ResourcesCollection.AddResource(sKey, resourceName);
        }

        #endregion

        #region Private methods

        void CreateLockFile()
        {
            // Throws if the file exists; until the stream is closed, no other opener can share the
            // file.
            _lockFileStream = new FileStream(LockFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.None);
        }

        void DeleteUnLockFile()
        {
            // Can be called more than once, since a null stream is skipped.
            if ( _lockFileStream != null )
                _lockFileStream.Close();

            _lockFileStream = null;
        }

        protected virtual void CheckApplicationCache()
        {
            // Each directory listed by the provider is removed only if its lock file can be opened
            // exclusively.
            if (Directory.Exists(PathsProvider.GetCacheFolderPath()))
                PathsProvider.GetTempDirectories().ToList().ForEach(TryRemoveDocumentDirectory);
        }

        /// <summary>
        /// Opening the lock file alone, then deleting it, acts as the in-use test (a system that
        /// deletes open files still refuses the open). If another document holds it, the exception
        /// is swallowed and the folder is kept.
        /// </summary>
        void TryRemoveDocumentDirectory(string documentDirectory)
        {
            // Rebuilt from the folder name, matching LockFilePath from
            // InitCacheDocumentDirectories.
            var lockFile = Path.Combine(documentDirectory, Path.GetFileName(documentDirectory) + LockExt);
            try
            {
                if ( File.Exists(lockFile) )
                {
                    // Opened and released at once; if another instance holds it, the open throws,
                    // the empty catch runs, and the folder is kept.
                    new FileStream(lockFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
                    File.Delete(lockFile);
                }

                // Attributes are reset first because File.Delete refuses read-only files.
                var files = Directory.GetFiles(documentDirectory, "*", SearchOption.AllDirectories);
                foreach ( var sFile in files )
                {
                    File.SetAttributes(sFile, FileAttributes.Normal);
                    File.Delete(sFile);
                }

                // The recursive delete removes the subfolders left empty by the loop.
                Directory.Delete(documentDirectory, true);
            }
            catch {}
        }

        void RemoveAllFilesFromDirectory(string dir)
        {
            // Only top-level files are deleted; subfolders and their contents stay.
            if ( Directory.Exists(dir) )
                Directory.GetFiles(dir).ToList().ForEach(File.Delete);
        }

        /// <summary>
        /// Releases this document's lock, then runs the same purge as start-up, which removes this
        /// folder along with any other unlocked ones; it takes its turn with the documents opening,
        /// so it never meets a new folder before its lock file.
        /// </summary>
        private void CleanCacheDirectory()
        {
            // This instance's own lock is closed first, so its folder can be removed by the purge
            // that follows.
            DeleteUnLockFile();
            lock (InitLock)
            {
                CheckApplicationCache();
            }
        }
        #endregion
    }
}
