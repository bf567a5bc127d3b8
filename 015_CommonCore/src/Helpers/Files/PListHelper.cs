/*
 * Loads, parses and serializes property-list trees from files and strings using PListNet.
 * GetRootNodeFromFileSync adds a one-entry cache keyed by path on top of GetRootNodeFromFile,
 * shared by all callers through static fields. CreationInfo builds a small dictionary describing
 * the running application.
 */
using PListNet;
using PListNet.Nodes;
using System;
using System.IO;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Core.Helpers.Files
{
    public static class PListHelper
    {
        /// <summary>
        /// Guards the cache pair; _filePath and _node are only written together under this lock.
        /// </summary>
        private static object _syncRoot = new object();
        private static string? _filePath;
        private static DictionaryNode? _node;

        /// <summary>
        /// Checks once without the lock and again inside it, so two threads do not both load. A
        /// null result is stored but never served, so missing files are retried. A file that
        /// changes on disk is not reread while its path stays the same.
        /// </summary>
        public static DictionaryNode? GetRootNodeFromFileSync (string pathToFile)
        {
            if (_filePath == pathToFile && _node != null)
                return _node;

            lock (_syncRoot)
            {
                if (_filePath == pathToFile && _node != null)
                    return _node;

                var node = GetRootNodeFromFile(pathToFile);
                _filePath = pathToFile;
                _node = node;

                return node;
            }
        }

        /// <summary>
        /// Null when the file is missing, cannot be read or parsed, or has a root that is not a
        /// dictionary. The stream is closed in every case.
        /// </summary>
        public static DictionaryNode? GetRootNodeFromFile(string pathToFile)
        {
            DictionaryNode? root = null;
            FileStream? fs = null;
            if (!File.Exists(pathToFile))
                return null;

            try
            {
                fs = File.Open(pathToFile, FileMode.Open, FileAccess.Read);
                root = PList.Load(fs) as DictionaryNode;
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
            finally
            {
                fs?.Close();
            }
            return root;
        }

        public static DictionaryNode? GetRootNodeFromString(string stringNode)
        {
            return LoadNodeFromString(stringNode) as DictionaryNode;
        }

        /// <summary>
        /// Writes XML format, rewinds and reads the text back; a null node gives null.
        /// </summary>
        public static string? ConvertNodeToString(this PNode node)
        {
            string? result;
            if (node != null)
            {
                using (var ms = new MemoryStream())
                {
                    PList.Save(node, ms, PListFormat.Xml);
                    ms.Position = 0;
                    var serializedObject = new StreamReader(ms).ReadToEnd();
                    result = serializedObject;
                }
            }
            else
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Null or empty input gives null. Parse errors are not caught here and reach the caller.
        /// </summary>
        public static PNode? LoadNodeFromString(string stringNode)
        {
            if (!string.IsNullOrEmpty(stringNode))
            {
                using (var ms = new MemoryStream())
                {
                    using (var writer = new StreamWriter(ms))
                    {
                        writer.Write(stringNode);
                        writer.Flush();
                        ms.Position = 0;
                        var result = PList.Load(ms);
                        return result;
                    }
                }
            }
            return null;
        }

        public static DictionaryNode? LoadDictionaryNodeFromString(string stringNode)
        {
            return LoadNodeFromString(stringNode) as DictionaryNode;
        }

        public static DictionaryNode CreationInfo()
        {
            // Build comes from the version's revision number and is stored as a real node.
            int build = ApplicationHelper.Instance.AppInfo.AppVersion.Revision;
            string version = ApplicationHelper.Instance.AppInfo.AppVersionShort;

            var newNode = new DictionaryNode
            {
                {"Build", new RealNode(build)},
                {"Platform", new StringNode("Win")},
                {"Version", new StringNode(version) }
            };
            return newNode;
        }
    }
}
