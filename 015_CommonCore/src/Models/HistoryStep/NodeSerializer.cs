using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Common.Core.Extensions;
using Common.Infrastructure.Logics.Loggers;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.HistoryStep
{
    /// <summary>
    /// Writes history states to plist files and reduces a state to a short hash for comparing.
    /// </summary>
    public static class NodeSerializer
    {
        /// <summary>
        /// Nothing to write (no state or no path) gives false, as does a failed write.
        /// </summary>
        public static bool TrySaveSerializedDocumentState(DictionaryNode stateNode, string pathToStateFile)
        {
            if (stateNode == null || string.IsNullOrEmpty(pathToStateFile))
            {
                return false;
            }

            try
            {
                using (var stream = File.Create(pathToStateFile))
                {
                    PList.Save(stateNode, stream, PListFormat.Xml);
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
                return false;
            }
        }

        /// <summary>
        /// Equal states give equal hashes: an MD5 of the state's comparison string.
        /// </summary>
        public static string ComputeNodeHash(DictionaryNode node)
        {
            if (node == null)
            {
                return string.Empty;
            }

            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(node.ToHashString()));
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }
    }
}
