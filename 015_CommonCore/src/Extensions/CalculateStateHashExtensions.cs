/*
 * Turns a property-list tree into one string that reflects its contents, for use as a state key.
 * ToHashString on PNode dispatches to a per-type overload. Arrays and dictionaries recurse back
 * through it for each child, writing every piece as length, colon, text so adjacent pieces cannot
 * merge. Numbers, booleans and dates use invariant culture, so the string does not depend on the
 * machine's locale.
 */
using PListNet;
using PListNet.Nodes;
using System.Globalization;
using System.Text;

namespace Common.Core.Extensions
{
    public static class CalculateStateHashExtensions
    {
        private const string IdentifierFieldName = "Identifier";
        private const string FilterEnabledFieldName = "Enabled";

        /// <summary>
        /// Node types not listed here fall back to their own ToString.
        /// </summary>
        public static string ToHashString(this PNode pNode)
        {
            switch (pNode)
            {
                case RealNode realNode:
                    return realNode.ToHashString();
                case IntegerNode intNode:
                    return intNode.ToHashString();
                case BooleanNode booleanNode:
                    return booleanNode.ToHashString();
                case StringNode booleanNode:
                    return booleanNode.ToHashString();
                case NullNode nullNode:
                    return nullNode.ToHashString();
                case DateNode dateNode:
                    return dateNode.ToHashString();
                case FillNode fillNode:
                    return fillNode.ToHashString();
                case DataNode dataNode:
                    return dataNode.ToHashString();
                case ArrayNode arrayNode:
                    return arrayNode.ToHashString();
                case DictionaryNode dictNode:
                    return dictNode.ToHashString();
                default:
                    return pNode.ToString();
            }
        }

        public static string ToHashString(this RealNode realNode)
        {
            // Doubles print with invariant formatting, so 0.5 stays 0.5 and never becomes 0,5.
            return realNode.Value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToHashString(this IntegerNode intNode)
        {
            return intNode.Value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToHashString(this BooleanNode booleanNode)
        {
            return booleanNode.Value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToHashString(this StringNode booleanNode)
        {
            return booleanNode.Value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A null node adds nothing itself, but inside an array or dictionary it still leaves a 0:
        /// entry.
        /// </summary>
        public static string ToHashString(this NullNode nullNode)
        {
            return string.Empty;
        }

        public static string ToHashString(this DateNode dateNode)
        {
            return dateNode.Value.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToHashString(this FillNode fillNode)
        {
            return fillNode.GetSchema().ToString();
        }

        public static string ToHashString(this DataNode dataNode)
        {
            return System.Convert.ToBase64String(dataNode.Value);
        }

        public static string ToHashString(this ArrayNode arrayNode)
        {
            // Each item is written with its length first, so ["ab","c"] and ["a","bc"] differ.
            var sb = new StringBuilder();
            foreach (PNode node in arrayNode)
            {
                AppendPart(sb, node.ToHashString());
            }
            return sb.ToString();
        }

        public static string ToHashString(this DictionaryNode dictNode)
        {
            var sb = new StringBuilder();
            string resultHash = string.Empty;
            // A dictionary whose Enabled entry is the boolean false hashes to an empty string, so
            // all its other settings are ignored. A missing or non-boolean Enabled entry does not
            // trigger this.
            dictNode.TryGetValue(FilterEnabledFieldName, out var filterEnabledNode);
            if (filterEnabledNode is BooleanNode filterEnabled && filterEnabled.Value == false)
            {
                return resultHash;
            }
            foreach (var kv in dictNode) 
            {
                // Identifier is left out, so two dictionaries that differ only in it give the same
                // string.
                if (kv.Key == IdentifierFieldName)
                    continue;

                // Example: {Amount: 0.5} becomes 6:Amount3:0.5. Entries are written in the
                // dictionary's enumeration order.
                AppendPart(sb, kv.Key);
                AppendPart(sb, kv.Value.ToHashString());
            }
            resultHash = sb.ToString();
            return resultHash;
        }

        /// <summary>
        /// Writes the character count of part before it, so an empty part becomes 0:.
        /// </summary>
        private static void AppendPart(StringBuilder sb, string part)
        {
            sb.Append(part.Length).Append(':').Append(part);
        }
    }
}
