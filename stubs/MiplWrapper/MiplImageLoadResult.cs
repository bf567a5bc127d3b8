// Stand-in for the native image engine's outcome of opening a file.
namespace MiplWrapper
{
    public class MiplImageLoadResult
    {
        internal MiplImageLoadResult(MiplReaderErrorCode loadResult, IMiplImage image)
        {
            LoadResult = loadResult;
            Image = image;
        }

        public MiplReaderErrorCode LoadResult { get; }

        public IMiplImage Image { get; }
    }
}
