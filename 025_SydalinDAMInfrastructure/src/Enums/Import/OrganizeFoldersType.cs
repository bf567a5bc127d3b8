/*
 * Ways an import can lay out target folders: all in one folder, mirroring the existing structure,
 * or in year/month/day or year/month folders.
 */
using System.ComponentModel;

namespace Sydalin.DAM.Infrastructure.Enums.Import
{
    public enum OrganizeFoldersType
    {
        [Description("Into One Folder")]
        IntoOneFolder = 0,

        [Description("Keep Existing File Structure")]
        KeepExistingFileStructure = 1,

        [Description("Year/Month/Day")]
        YearMonthDay = 2,

        [Description("Year/Month")]
        YearMonth = 3
    }
}
