// Stand-in for PListNet's DateNode: a property-list leaf holding a System.DateTime.
namespace PListNet.Nodes
{
    public class DateNode : PNode
    {
        public DateNode(System.DateTime value)
        {
            Value = value;
        }

        public System.DateTime Value { get; set; }
    }
}
