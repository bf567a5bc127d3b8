/*
 * Result codes for a check of image paths: Ok is 0, and the other members name a missing file, a
 * permission, a format or a mismatch between images.
 */
namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Mirrors HDRPathesErrorEnum.h
    /// </summary>
    public enum HDRPathesErrorEnum
    {
        Ok,
        NoFilesToOpen,
        Permission3Images,
        PermissionNoRaw,
        NotRecognizedFileFormat,
        DifferentExtensions,
        DifferentSize,
        DifferentOrientation,
        DifferentDepth
    }
}
