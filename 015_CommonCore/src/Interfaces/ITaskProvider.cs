using System;
using Common.Core.Tasks.OperationItems;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// A source of actions that threads of the task manager run.
    /// </summary>
    public interface ITaskProvider : IItemsProvider<Action>
    {
    }
}
