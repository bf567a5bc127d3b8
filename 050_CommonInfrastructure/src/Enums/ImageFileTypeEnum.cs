/*
 * Image file formats numbered from 0 in declaration order, with BMP first at 0 and RAW last at 8.
 */
namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Mirrors ImageFileTypeEnum.h
    /// </summary>
    public enum ImageFileTypeEnum
    {
        BMP,
        JPEG,
        JPEG2000,
        PNG,
        PSD,
        TIFF,
        OpenEXR,
        HEIF,
        RAW
    }
}
