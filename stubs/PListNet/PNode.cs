// Stand-in for PListNet's PNode: the base of every property-list node.
namespace PListNet
{
    public abstract class PNode
    {
    }
}
