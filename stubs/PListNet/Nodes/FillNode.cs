// Stand-in for PListNet's FillNode: the padding node of binary property lists; it holds nothing.
namespace PListNet.Nodes
{
    public class FillNode : PNode
    {
        public string GetSchema()
        {
            return "fill";
        }
    }
}
