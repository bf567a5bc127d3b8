/*
 * Image filter criteria as bit flags, so several can be combined in one value and tested with
 * IsSet.
 */
using System;
using System.ComponentModel;

namespace Sydalin.DAM.Infrastructure.Enums
{
    [Flags]
    public enum FilterTypeEnum
    {
        /// <summary>
        /// None is zero, so IsSet with None always returns false and None combined with other flags
        /// changes nothing.
        /// </summary>
        None = 0,

        [Description("All Photos")]
        AllPhotos = 2,

        [Description("Favorites")]
        Flagged = 4,

        Rejected = 8,
        Unmarked = 16,
        Unrated = 32,
        Stars5 = 64,
        Stars4 = 128,
        Stars3 = 256,
        Stars2 = 512,
        Stars1 = 1024,
        Red = 2048,
        Yellow = 4096,
        Green = 8192,
        Blue = 16384,
        Purple = 32768,

        [Description("Unlabeled")]
        UnColored = 65536,

        Edited = 131072,
        Unedited = 262144
    }
}
