using Common.Core.Helpers.Files;
using Common.Core.Interfaces.History;
using PListNet.Nodes;

namespace Sydalin.DAM.Core.Logics
{
    /// <summary>
    /// Reads a history step's state file; a synchronous read keeps the last file read, so the
    /// same step asked for again is not read twice.
    /// </summary>
    public class HistoryStateLoader : IHistoryStateLoader
    {
        public DictionaryNode Load(string pathToState, bool isSync)
        {
            return isSync ? PListHelper.GetRootNodeFromFileSync(pathToState) : PListHelper.GetRootNodeFromFile(pathToState);
        }
    }
}
