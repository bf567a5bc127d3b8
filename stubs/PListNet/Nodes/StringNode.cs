// Stand-in for PListNet's StringNode: a property-list leaf holding a string.
namespace PListNet.Nodes
{
    public class StringNode : PNode
    {
        public StringNode(string value)
        {
            Value = value;
        }

        public string Value { get; set; }
    }
}
