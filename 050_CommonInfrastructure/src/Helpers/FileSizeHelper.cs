/*
 * Formats a byte count as a short string in 1024-based units. B, KB and MB values are whole
 * numbers with the fraction cut off, and GB values are rounded to one decimal.
 */
using System;

namespace Common.Infrastructure.Helpers
{
    public static class FileSizeHelper
    {
        public const long BytesInKB = 1024;
        public const long BytesInMB = BytesInKB * BytesInKB;
        public const long BytesInGB = BytesInMB * BytesInKB;

        public static string ToString(long sizeInBytes)
        {
            if (sizeInBytes < 0)
            {
                return $"0 B";
            }

            if (sizeInBytes < BytesInKB)
            {
                return $"{sizeInBytes} B";
            }

            if (sizeInBytes < BytesInMB)
            {
                // The fraction is cut off, not rounded: 1536 bytes is 1.5 KB and prints as "1 KB".
                return $"{Math.Truncate(sizeInBytes / (double)BytesInKB)} KB";
            }

            if (sizeInBytes < BytesInGB)
            {
                return $"{Math.Truncate(sizeInBytes / (double)BytesInMB)} MB";
            }

            // For example, 1610612736 bytes is 1.5 GB and prints as "1.5 GB"; Math.Round rounds
            // midpoints to even, and the decimal separator follows the current culture.
            return $"{Math.Round(sizeInBytes / (double)BytesInGB, 1)} GB";
        }

        public static string ToString(ulong sizeInBytes)
        {
            // In an unchecked context, a ulong above long.MaxValue wraps to a negative long and so
            // prints as "0 B".
            return ToString((long)sizeInBytes);
        }
    }
}
