using PListNet.Nodes;

namespace Common.Core.Interfaces.History
{
    /// <summary>
    /// Reads the saved state of a history step; null when it cannot be read.
    /// </summary>
    public interface IHistoryStateLoader
    {
        DictionaryNode Load(string pathToState, bool isSync);
    }
}
