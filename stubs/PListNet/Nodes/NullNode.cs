// Stand-in for PListNet's NullNode: a property-list node with no value.
namespace PListNet.Nodes
{
    public class NullNode : PNode
    {
    }
}
