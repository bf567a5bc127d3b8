// Stand-in for PListNet's DictionaryNode: property-list nodes by key, in the order they were added.
using System.Collections;
using System.Collections.Generic;

namespace PListNet.Nodes
{
    public class DictionaryNode : PNode, IEnumerable<KeyValuePair<string, PNode>>
    {
        private readonly Dictionary<string, PNode> _items = new Dictionary<string, PNode>();

        public int Count => _items.Count;

        public ICollection<string> Keys => _items.Keys;

        public ICollection<PNode> Values => _items.Values;

        public PNode this[string key]
        {
            get => _items[key];
            set => _items[key] = value;
        }

        public void Add(string key, PNode value)
        {
            _items.Add(key, value);
        }

        public void Add(KeyValuePair<string, PNode> item)
        {
            _items.Add(item.Key, item.Value);
        }

        public bool ContainsKey(string key)
        {
            return _items.ContainsKey(key);
        }

        public bool TryGetValue(string key, out PNode value)
        {
            return _items.TryGetValue(key, out value);
        }

        public bool Remove(string key)
        {
            return _items.Remove(key);
        }

        public IEnumerator<KeyValuePair<string, PNode>> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
