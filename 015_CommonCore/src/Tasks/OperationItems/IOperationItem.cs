using System;

namespace Common.Core.Tasks.OperationItems
{
    /// <summary>
    /// An operation that a processor thread runs; the raise methods report the outcome when it
    /// did not complete.
    /// </summary>
    public interface IOperationItem
    {
        string Id { get; }

        int Priority { get; }

        void Execute();

        void RaiseOperationCanceled();

        void RaiseOperationFailed(Exception exception);
    }
}
