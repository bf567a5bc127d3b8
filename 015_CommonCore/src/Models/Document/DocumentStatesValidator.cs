/*
 * Rewrites one history-state plist so its resource references carry names the cache manager can
 * resolve. ValidateStates loads the file, lets FindResourcesInNodes walk and edit the node tree in
 * place, then saves the whole tree back over the same path as XML. A TexturePath value gains a
 * sibling HistoryTextureName holding the resource name the cache manager returns for it. An
 * MPParameterOptionalDataPathKey value, or an OptionalData string inside a Texture dictionary, is
 * replaced by that name. Values the cache manager cannot resolve are left as they are.
 */
using System.Collections.Generic;
using System.IO;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Document
{
    public class DocumentStatesValidator
    {
        public static void ValidateStates(ICacheManager cacheManager, string pathToHistory)
        {
            var plistRoot = PListHelper.GetRootNodeFromFile(pathToHistory);

            if (plistRoot == null)
            {
                // A file with no readable root is left untouched; otherwise the file is written
                // back even when the walk changed nothing.
                return;
            }

            FindResourcesInNodes(plistRoot, cacheManager);

            // Сохранить измененный plist
            using (var fileStream = new FileStream(pathToHistory, FileMode.Create))
            {
                PList.Save(plistRoot, fileStream, PListFormat.Xml);
                fileStream.Close();
            }
        }

        /// <summary>
        /// Найти ключ ресурса
        /// </summary>
        /// <param name="keyValuePair"></param>
        /// <param name="cacheManager"></param>
        private static string FindHistoryResourceNameByPath(KeyValuePair<string, PNode> keyValuePair, ICacheManager cacheManager)
        {
            // Non-string values and empty strings yield string.Empty, which callers treat as
            // nothing to change.
            var historyResourceKey = (keyValuePair.Value as StringNode)?.Value;

            if (!string.IsNullOrEmpty(historyResourceKey))
            {
                return cacheManager.GetResourceNameByKey(historyResourceKey);
            }

            return string.Empty;
        }

        /// <summary>
        /// Найти ключи волшебной палочки и добавить "HistoryTextureName"
        /// </summary>
        private static void FindResourcesInNodes(object node, ICacheManager cacheManager)
        {
            if (node == null)
            {
                return;
            }

            if (node is ArrayNode arrayNode)
            {
                foreach (var item in arrayNode)
                {
                    FindResourcesInNodes(item, cacheManager);
                }
            }
            else if (node is DictionaryNode dictionaryNode)
            {
                // Shared by all entries of this dictionary; it stays empty until a lookup
                // succeeds, and a success ends processing of this dictionary at the check after
                // the switch.
                var historyResourceName = string.Empty;

                // ReSharper disable once LoopCanBePartlyConvertedToQuery - Impossible to reuse
                foreach (var keyValuePair in dictionaryNode)
                {
                    switch (keyValuePair.Key)
                    {
                        case "TexturePath":
                        {
                            historyResourceName = FindHistoryResourceNameByPath(keyValuePair, cacheManager);
                            if (!string.IsNullOrEmpty(historyResourceName))
                            {
                                // The indexer adds HistoryTextureName, or overwrites an existing
                                // one, on the same dictionary that holds TexturePath.
                                dictionaryNode["HistoryTextureName"] = new StringNode(historyResourceName);
                            }

                            break;
                        }

                        case "MPParameterOptionalDataPathKey":
                        {
                            historyResourceName = FindHistoryResourceNameByPath(keyValuePair, cacheManager);
                            // The string node is edited in place, so the new name reaches the
                            // saved tree without rebuilding the dictionary.
                            if (!string.IsNullOrEmpty(historyResourceName) && keyValuePair.Value is StringNode stringNode)
                            {
                                stringNode.Value = historyResourceName;
                            }

                            break;
                        }

                        case "Texture":
                        {
                            if (keyValuePair.Value is DictionaryNode texturePathDictionaryNode)
                            {
                                foreach (var textureKeyValuePair in texturePathDictionaryNode)
                                {
                                    if (textureKeyValuePair.Value is StringNode textureStringNode)
                                    {
                                        if (textureKeyValuePair.Key == "OptionalData")
                                        {
                                            historyResourceName = FindHistoryResourceNameByPath(textureKeyValuePair, cacheManager);
                                            // This is assigned only when the lookup returns a name,
                                            // so an unresolved OptionalData value is kept.
                                            if (!string.IsNullOrEmpty(historyResourceName))
                                            {
                                                textureStringNode.Value = historyResourceName;
                                            }
                                            // Leaves the inner loop after the first OptionalData
                                            // string, resolved or not; other Texture entries are
                                            // not edited.
                                            break;
                                        }
                                    }
                                }
                            }

                            break;
                        }
                    }

                    // Once any entry of this dictionary was resolved, its remaining entries and
                    // all nodes nested in it are skipped, and the walk resumes in the caller with
                    // the next sibling.
                    if (!string.IsNullOrEmpty(historyResourceName))
                    {
                        return;
                    }

                    // Entries that were not resolved, including non-matching keys, are searched
                    // recursively, so matching keys at any depth are handled.
                    FindResourcesInNodes(keyValuePair.Value, cacheManager);
                }
            }
        }
    }
}
