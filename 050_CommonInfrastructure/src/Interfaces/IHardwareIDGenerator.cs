/*
 * Produces a hardware id as a string through a single method.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IHardwareIDGenerator
    {
        string GetHardwareId();
    }
}
