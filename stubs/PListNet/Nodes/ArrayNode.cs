// Stand-in for PListNet's ArrayNode: an ordered list of property-list nodes.
using System.Collections;
using System.Collections.Generic;

namespace PListNet.Nodes
{
    public class ArrayNode : PNode, IEnumerable<PNode>
    {
        private readonly List<PNode> _items = new List<PNode>();

        public int Count => _items.Count;

        public PNode this[int index]
        {
            get => _items[index];
            set => _items[index] = value;
        }

        public void Add(PNode item)
        {
            _items.Add(item);
        }

        public IEnumerator<PNode> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
