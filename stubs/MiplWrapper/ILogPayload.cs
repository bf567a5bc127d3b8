// Stand-in for the native image engine's log entry, a key and a value.
namespace MiplWrapper
{
    public interface ILogPayload
    {
        string Key { get; }

        string Value { get; }
    }
}
