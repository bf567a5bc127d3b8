/*
 * Supplies long ids through a single GetId method.
 */
namespace Common.Core.Interfaces
{
    public interface IOperationIdGenerator
    {
        long GetId();
    }
}
