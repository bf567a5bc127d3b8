/*
 * Processing kinds take powers of two from 1 to 512, so they can be combined bitwise, though the
 * enum has no Flags attribute and no zero member.
 */
namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Mirrors ProcessingTypeEnum.h
    /// </summary>
    public enum ProcessingTypeEnum
    {
        FitToScreen = 1,
        Low = 2,
        Zoom = 4,
        Preset = 8,
        CopyMain = 16,
        Main = 32,
        CloneAndStamp = 64,
        Erase = 128,
        BrushPreview = 256,
        Crop = 512
    }
}
