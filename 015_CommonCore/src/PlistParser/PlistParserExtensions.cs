/*
 * Reads a plist dictionary value as T, returning whatever TryGetValueByKey leaves in its out
 * argument; its success flag is ignored.
 */
using PListNet.Nodes;

namespace Common.Core.PlistParser
{
    public static partial class PlistParserExtensions
    {
        public static T GetValue<T>(this DictionaryNode rootNode, string key)
        {
            T result;

            TryGetValueByKey(rootNode, key, out result);

            return result;
        }
    }
}
