// Stand-in for PListNet's DataNode: a property-list leaf holding a byte[].
namespace PListNet.Nodes
{
    public class DataNode : PNode
    {
        public DataNode(byte[] value)
        {
            Value = value;
        }

        public byte[] Value { get; set; }
    }
}
