using System.Threading.Tasks;
using Common.Infrastructure.Logics.Loggers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Interfaces.Managers;
using Sydalin.DAM.Core.Settings;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The node manager of a run that profiles performance: building the tree is timed.
    /// </summary>
    public class NodeManagerWithLog : NodeManager, INodeManager
    {
        public NodeManagerWithLog(IDBManager dbManager, IDAMStateSettings stateSettings)
            : base(dbManager, stateSettings)
        {
        }

        Task INodeManager.InitNodesAsync()
        {
            return PerformanceLogger.LogExecutionTimeAsync(InitNodesAsync(), "InitNodes");
        }
    }
}
