/*
 * Describes the cache of one document: the paths of its temporary folder, main file and resources,
 * and the calls that add images, masks and previews to the cache, map keys to files, and load,
 * save or pack the document file.
 */
using Common.Core.DataModels;
using MiplWrapper;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Media.Imaging;
using System;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// The temporary folder of a document and the files cached in it.
    /// </summary>
    public interface ICacheManager
    {
        string ResourcesPath { get; }

        string MainFileDocumentPath { get; }

        string DocumentPath { get; }

        IReadOnlyCollection<CacheInfo> CachedCollectionList { get; }

        string GetNameHistoryStepFile(string nameHistoryStep);

        List<byte> GetCompressData(string pathToFile, CancellationToken cancellationToken);

        void AddLoadingCacheName(string sKey, string sValue);

        string AddPreviewToFiltersPreviewCollection(uint idFilter, string cachePath, string pathToFile, BitmapSource texturePreview);

        string GetMaskCachedFile(Guid maskState);

        /// <summary>
        /// Masks are addressed by a Guid for the mask state, and mask data goes in and comes out as
        /// a list of bytes.
        /// </summary>
        string AddMaskToResources(Guid maskState, List<byte> data);

        string SerializeCacheName(string cacheFileName);

        string GetCachedPathByFileName(string pathToFile);

        /// <summary>
        /// forceAdd is false unless given, and each Add…ToCache call returns a string.
        /// </summary>
        string AddImageFileToCache(string pathToFile, bool forceAdd = false);

        string AddInitialImageFileToCache(string pathToFile);

        string AddBracketToCache(string pathToFile);

        string AddMiplImageToCache(IMiplImage image);

        void AddToTemporaryCollection(string cachedFileName);

        void AddToTemporaryCollection(List<string> cachedFilesNames);

        string GetPathFileByKey(string key);

        string GetResourceNameByKey(string key);

        string GetFullPathToResource(string resourceName);

        List<byte> GetMaskFromResources(Guid fileName, CancellationToken cancellationToken);

        bool LoadDocumentFile(string fileName);

        bool SaveDocumentFile(string fileName, string singleHistoryGuid = "");

        void PackingDocument(string archiveName, string singleHistoryGuid = "");

        void CleanCacheBeforeSave();

        void Init();

        /// <summary>
        /// RemoveTempFiles returns an ICacheManager rather than void.
        /// </summary>
        ICacheManager RemoveTempFiles();
    }
}
