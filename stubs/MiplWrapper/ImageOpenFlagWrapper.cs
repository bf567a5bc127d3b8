// Stand-in for the native image engine's file open flags.
using System;

namespace MiplWrapper
{
    [Flags]
    public enum ImageOpenFlagWrapper
    {
        EXIF_DECODE_IF_NEED = 1,
        ASPECT_RATIO = 2,
        CALC_COLOR_MATRIX = 4,
        CHANNELS_U16 = 8,
        LINEAR = 16,
        RAW_DEVELOP = 32,
        FAST_RAW_PREVIEW = 64
    }
}
