using PListNet;
using PListNet.Nodes;

namespace Common.Core.PlistParser
{
    public static partial class PlistParserExtensions
    {
        /// <summary>
        /// Reads the value under the key when it is of type T: the node itself, or the value a
        /// string, integer, real, boolean, date or data node holds. Otherwise value is default(T).
        /// </summary>
        public static bool TryGetValueByKey<T>(this DictionaryNode rootNode, string key, out T value)
        {
            value = default(T);
            if (rootNode == null || key == null || !rootNode.TryGetValue(key, out PNode node))
            {
                return false;
            }

            object content = node;
            switch (node)
            {
                case StringNode stringNode:
                    content = stringNode.Value;
                    break;
                case IntegerNode integerNode:
                    content = integerNode.Value;
                    break;
                case RealNode realNode:
                    content = realNode.Value;
                    break;
                case BooleanNode booleanNode:
                    content = booleanNode.Value;
                    break;
                case DateNode dateNode:
                    content = dateNode.Value;
                    break;
                case DataNode dataNode:
                    content = dataNode.Value;
                    break;
            }

            if (content is T typed)
            {
                value = typed;
                return true;
            }

            if (node is T nodeValue)
            {
                value = nodeValue;
                return true;
            }

            return false;
        }
    }
}
