// Stand-in for PListNet's IntegerNode: a property-list leaf holding a long.
namespace PListNet.Nodes
{
    public class IntegerNode : PNode
    {
        public IntegerNode(long value)
        {
            Value = value;
        }

        public long Value { get; set; }
    }
}
