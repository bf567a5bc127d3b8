/*
 * Clamps brush sizes to a minimum and maximum fixed at construction, 10 and 400 by default.
 * Example: 395 increased by 10 gives 405, clamped to 400; 15 decreased by 10 gives 5, raised to
 * 10.
 */
namespace Common.Infrastructure.Modes
{
    public class BrushSizeHelper
    {
        public readonly int MaxBrushSize = 400;
        public readonly int MinBrushSize = 10;

        public BrushSizeHelper()
        {
        }

        public BrushSizeHelper(int minSize, int maxSize)
        {
            MinBrushSize = minSize;
            MaxBrushSize = maxSize;
        }

        public int DecreaseBrushSize(int size, int delta)
        {
            return ChangeBrushSize(size, -delta);
        }

        public int IncreaseBrushSize(int size, int delta)
        {
            return ChangeBrushSize(size, delta);
        }

        public int ChangeBrushSize(int size, int delta)
        {
            var result = size + delta;
            if (result < MinBrushSize) result = MinBrushSize;
            // The maximum is applied last, so it wins if a constructor sets the minimum above the
            // maximum.
            if (result > MaxBrushSize) result = MaxBrushSize;
            return result;
        }
    }
}
