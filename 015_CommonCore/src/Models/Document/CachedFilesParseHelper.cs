/*
 * Collects the cache file paths that a history-state plist refers to. GetCachedFilesNames loads
 * the file's root node and walks it depth first through arrays and dictionaries. Each dictionary
 * entry keyed TexturePath, HistoryTextureName or HistoryMaskName with a non-empty string value is
 * resolved through the cache manager, and the path it gives is appended. One list is threaded
 * through the recursion and returned, so paths follow document order and repeats are kept.
 */
using System;
using System.Collections.Generic;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Document
{
    public static class CachedFilesParseHelper
    {
        #region Methods

        public static List<string> GetCachedFilesNames(string fileName, ICacheManager cacheManager)
        {
            if (cacheManager == null)
            {
                throw new ArgumentNullException(nameof(cacheManager));
            }

            var root = PListHelper.GetRootNodeFromFile(fileName);
            // A file that yields no root node gives an empty list rather than null.
            return root != null ? SearchCachedFilesInStep(root, new List<string>(), cacheManager) : new List<string>();
        }

        /// <summary>
        /// Nodes that are neither arrays nor dictionaries, such as strings or numbers, end the
        /// descent and return the list unchanged.
        /// </summary>
        private static List<string> SearchCachedFilesInStep(object node, List<string> list, ICacheManager cacheManager)
        {
            if (node == null)
            {
                return list;
            }

            if (node is ArrayNode arrayNode)
            {
                foreach (var item in arrayNode)
                {
                    list = SearchCachedFilesInStep(item, list, cacheManager);
                }
            }
            else if (node is DictionaryNode dictionaryNode)
            {
                // ReSharper disable once LoopCanBePartlyConvertedToQuery
                foreach (var keyValuePair in dictionaryNode)
                {
                    // The entry's own key is checked before its value is descended into, so a
                    // matching key is recorded ahead of anything nested beneath it.
                    list = AddNodeToList(keyValuePair, list, cacheManager);
                    list = SearchCachedFilesInStep(keyValuePair.Value, list, cacheManager);
                }
            }

            return list;
        }

        private static List<string> AddNodeToList(KeyValuePair<string, PNode> keyValuePair, List<string> list, ICacheManager cacheManager)
        {
            var isResourceKey = keyValuePair.Key == "TexturePath" ||
                                keyValuePair.Key == "HistoryTextureName" ||
                                keyValuePair.Key == "HistoryMaskName";
            if (!isResourceKey)
            {
                return list;
            }

            var fileKey = (keyValuePair.Value as StringNode)?.Value;
            if (string.IsNullOrEmpty(fileKey))
            {
                return list;
            }

            // Keys the cache manager cannot resolve to a non-empty path add nothing.
            var fileName = cacheManager.GetPathFileByKey(fileKey);
            if (!string.IsNullOrEmpty(fileName))
            {
                list.Add(fileName);
            }

            return list;
        }

        #endregion
    }
}
