/*
 * Fields that images can be sorted by, each with a display description; SortSettingsDataModel
 * defaults to CaptureTime, while an unset field is DeletionDate, the zero value.
 */
using System.ComponentModel;

namespace Sydalin.DAM.Infrastructure.Enums
{
    public enum SortTypeEnum
    {
        [Description("Deletion Date")]
        DeletionDate = 0,

        [Description("Capture Time")]
        CaptureTime = 1,

        [Description("Edit Time")]
        EditTime = 2,

        [Description("Rating")]
        Rating = 3,

        [Description("Pick")]
        Pick = 4,

        [Description("Color Label")]
        ColorLabel = 5,

        [Description("File Name")]
        FileName = 6,

        [Description("File Type")]
        FileType = 7,

        [Description("File Size")]
        FileSize = 8,

        [Description("By Date Added")]
        ByDateAdded = 9
    }
}
