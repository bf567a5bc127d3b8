/*
 * OK is 0, so a default-initialized value reads as OK.
 */
namespace Common.Infrastructure.Enums
{
    public enum DocumentErrorsEnum
    {
        OK,
        ParsingError,
        PermissionRawError,
        VersionError,
        DocumentNotFound,
        InvalidRawFormat
    }
}
