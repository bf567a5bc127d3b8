using System.Collections.Generic;
using System.Linq;
using PListNet;
using PListNet.Nodes;

namespace Common.Infrastructure.Common
{
    /// <summary>
    /// Reads typed values out of plist dictionaries and arrays. A missing key, a null node or a
    /// value of another kind gives the type's empty value instead of failing.
    /// </summary>
    public static class PListParseHelper
    {
        public static string GetValueStringNode(this DictionaryNode node, string key)
        {
            return (GetNode(node, key) as StringNode)?.Value ?? string.Empty;
        }

        public static DictionaryNode GetDictionaryNode(this DictionaryNode node, string key)
        {
            return GetNode(node, key) as DictionaryNode;
        }

        public static ArrayNode GetArrayNode(this DictionaryNode node, string key)
        {
            return GetNode(node, key) as ArrayNode;
        }

        /// <summary>
        /// A real or an integer value; null when there is none.
        /// </summary>
        public static double? GetValue(this DictionaryNode node, string key)
        {
            return ToDouble(GetNode(node, key));
        }

        public static long GetValueLongNode(this DictionaryNode node, string key)
        {
            var value = GetNode(node, key);
            if (value is IntegerNode integerNode)
            {
                return integerNode.Value;
            }

            return value is RealNode realNode ? (long)realNode.Value : 0;
        }

        public static double GetValueRealNode(this DictionaryNode node, string key)
        {
            return GetValue(node, key) ?? 0;
        }

        public static bool GetValueBooleanNode(this DictionaryNode node, string key)
        {
            return GetValueBooleanNullableNode(node, key) ?? false;
        }

        public static bool? GetValueBooleanNullableNode(this DictionaryNode node, string key)
        {
            return (GetNode(node, key) as BooleanNode)?.Value;
        }

        public static bool CheckDictionaryNodeIsStringNode(this DictionaryNode node, string key)
        {
            return GetNode(node, key) is StringNode;
        }

        /// <summary>
        /// The strings of the array; other items are skipped.
        /// </summary>
        public static List<string> GetListStringNode(this ArrayNode node)
        {
            return node?.OfType<StringNode>().Select(x => x.Value).ToList() ?? new List<string>();
        }

        /// <summary>
        /// The numbers of the array, as the engine takes them; other items are skipped. The key
        /// names the array for the reader of the code only.
        /// </summary>
        public static List<float> GetListRealNode(this ArrayNode node, string key)
        {
            return node?.Select(ToDouble).Where(x => x.HasValue).Select(x => (float)x.Value).ToList() ?? new List<float>();
        }

        /// <summary>
        /// The first dictionary of the array whose string under the key equals the value.
        /// </summary>
        public static DictionaryNode SelectNodeFromArray(this ArrayNode node, string key, string value)
        {
            return node?.OfType<DictionaryNode>().FirstOrDefault(x => GetValueStringNode(x, key) == value);
        }

        private static PNode GetNode(DictionaryNode node, string key)
        {
            if (node == null || key == null)
            {
                return null;
            }

            return node.TryGetValue(key, out var value) ? value : null;
        }

        private static double? ToDouble(PNode node)
        {
            switch (node)
            {
                case RealNode realNode:
                    return realNode.Value;
                case IntegerNode integerNode:
                    return integerNode.Value;
                default:
                    return null;
            }
        }
    }
}
