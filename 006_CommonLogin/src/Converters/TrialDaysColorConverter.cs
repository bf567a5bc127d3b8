/*
 * Picks the color for trial-day text and its border from the day count. The hex strings are parsed
 * with the WPF ColorConverter.
 */
using System.Windows.Media;

namespace Common.Login.Converters
{
    internal static class TrialDaysColorConverter
    {
        public static Color? GetDaysTextColor(int days) => GetDaysColor(days);

        public static Color? GetDaysBorderColor(int days) => GetDaysColor(days, true);

        /// <summary>
        /// Counts of 10 or more take the first pair, and only there do text and border differ.
        /// Counts from 4 to 9 take the middle string, and 3 or less (zero and negatives too) take
        /// the last. For example, 5 gives the middle string for both text and border.
        /// </summary>
        private static Color? GetDaysColor(int days, bool isBorder = false)
        {
            return (Color?)ColorConverter.ConvertFromString(
                                                                    days > 9
                                                                    ?
                                                                    isBorder
                                                                    ? "#88ffffff"
                                                                    : "#ffffff"
                                                                    : days > 3
                                                                      ? "#fbdd7a"
                                                                      : "#ff4100");
        }
    }
}
