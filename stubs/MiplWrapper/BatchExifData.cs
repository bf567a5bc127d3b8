// Stand-in for the native image engine's batch metadata record.
namespace MiplWrapper
{
    public class BatchExifData
    {
    }
}
