// Stand-in for PListNet's BooleanNode: a property-list leaf holding a bool.
namespace PListNet.Nodes
{
    public class BooleanNode : PNode
    {
        public BooleanNode(bool value)
        {
            Value = value;
        }

        public bool Value { get; set; }
    }
}
