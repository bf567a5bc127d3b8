/*
 * Render options as Flags bits that combine with bitwise OR, so RenderOriginal with
 * RenderHistogram is 2 | 8 = 10, and NoSpecialFlag, which is 0, means no bit is set.
 */
using System;

namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Mirrors ProcessingRenderEnum.h
    /// </summary>
    [Flags]
    public enum ProcessingRenderEnum
    {
        NoSpecialFlag = 0,
        NoRender = 1,
        RenderOriginal = 2,
        RenderCurrentPart = 4,
        RenderHistogram = 8,
        CopyResultToZoom = 16,
        RenderMask = 32,
        FitToScreenResult = 64,
        Thumbnail = 128
    }
}
