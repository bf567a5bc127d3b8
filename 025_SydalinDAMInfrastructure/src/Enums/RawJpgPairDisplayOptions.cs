/*
 * How paired RAW and JPG files are shown: both separately, or only one of them.
 */
using System.ComponentModel;

namespace Sydalin.DAM.Infrastructure.Enums
{
    public enum RawJpgPairDisplayOptions
    {
        [Description("Show Separately")]
        Both = 0,

        [Description("Show Raw Only")]
        RawOnly = 1,

        [Description("Show JPG Only")]
        JpgOnly = 2,
    }
}
