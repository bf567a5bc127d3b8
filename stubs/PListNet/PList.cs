// Stand-in for PListNet's PList: loads and saves property lists, handing the parsing and writing
// on to plist-cil and converting between its NSObject tree and the PListNet node tree.
using System;
using System.IO;
using System.Linq;
using Claunia.PropertyList;
using PListNet.Nodes;

namespace PListNet
{
    public static class PList
    {
        public static PNode Load(Stream stream)
        {
            return ToNode(PropertyListParser.Parse(stream));
        }

        /// <summary>
        /// The format argument is ignored in this stub, which always writes XML, unlike PListNet,
        /// which writes the binary or XML form it is given.
        /// </summary>
        public static void Save(PNode rootNode, Stream outStream, PListFormat format)
        {
            // Only the XML form is asked for by the callers.
            PropertyListParser.SaveAsXml(ToObject(rootNode), outStream);
        }

        private static PNode ToNode(NSObject value)
        {
            switch (value)
            {
                case NSDictionary dictionary:
                    var dictionaryNode = new DictionaryNode();
                    foreach (var pair in dictionary)
                    {
                        dictionaryNode.Add(pair.Key, ToNode(pair.Value));
                    }
                    return dictionaryNode;
                case NSArray array:
                    var arrayNode = new ArrayNode();
                    foreach (var item in array)
                    {
                        arrayNode.Add(ToNode(item));
                    }
                    return arrayNode;
                case NSString text:
                    return new StringNode(text.Content);
                case NSNumber number when number.isBoolean():
                    return new BooleanNode(number.ToBool());
                case NSNumber number when number.isInteger():
                    return new IntegerNode(number.ToLong());
                case NSNumber number:
                    return new RealNode(number.ToDouble());
                case NSDate date:
                    return new DateNode(date.Date);
                case NSData data:
                    return new DataNode(data.Bytes);
                default:
                    throw new NotSupportedException("Unknown property-list object: " + value.GetType().Name);
            }
        }

        private static NSObject ToObject(PNode node)
        {
            switch (node)
            {
                case DictionaryNode dictionaryNode:
                    var dictionary = new NSDictionary();
                    foreach (var pair in dictionaryNode)
                    {
                        dictionary.Add(pair.Key, ToObject(pair.Value));
                    }
                    return dictionary;
                case ArrayNode arrayNode:
                    return new NSArray(arrayNode.Select(ToObject).ToArray());
                case StringNode stringNode:
                    return new NSString(stringNode.Value ?? string.Empty);
                case BooleanNode booleanNode:
                    return new NSNumber(booleanNode.Value);
                case IntegerNode integerNode:
                    return new NSNumber(integerNode.Value);
                case RealNode realNode:
                    return new NSNumber(realNode.Value);
                case DateNode dateNode:
                    return new NSDate(dateNode.Value);
                case DataNode dataNode:
                    return new NSData(dataNode.Value);
                default:
                    throw new NotSupportedException("A " + node?.GetType().Name + " cannot be written to a property list.");
            }
        }
    }
}
