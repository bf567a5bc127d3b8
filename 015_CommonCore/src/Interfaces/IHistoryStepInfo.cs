/*
 * Exposes a history step by a single read-only Guid string.
 */
namespace Common.Core.Interfaces
{
    public interface IHistoryStepInfo
    {
        string Guid { get; }
    }
}
