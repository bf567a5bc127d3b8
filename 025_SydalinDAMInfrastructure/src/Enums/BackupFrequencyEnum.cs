/*
 * Backup frequency choices; the descriptions are display text, and BackupFrequencyEnumHelper turns
 * each value into an interval.
 */
using System.ComponentModel;

namespace Sydalin.DAM.Infrastructure.Enums
{
    public enum BackupFrequencyEnum
    {
        [Description("Once per session")]
        OncePerSession = 0,

        [Description("Once per 60m")]
        Rarely = 1,

        [Description("Once per 20m")]
        Normal = 2,

        [Description("Once per 5m")]
        Often = 3
    }
}
