// Stand-in for PListNet's RealNode: a property-list leaf holding a double.
namespace PListNet.Nodes
{
    public class RealNode : PNode
    {
        public RealNode(double value)
        {
            Value = value;
        }

        public double Value { get; set; }
    }
}
