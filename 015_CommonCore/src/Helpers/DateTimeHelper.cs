/*
 * Converts between Unix seconds and DateTime values, and parses colon-separated date strings of
 * the kind found in image metadata, such as "2020:5:3 14:7:9", optionally with an offset or a
 * two-digit fraction.
 */
using System;
using System.Globalization;
using Common.Files.Helpers;
using Common.Infrastructure.Logics.Loggers;
using JetBrains.Annotations;

namespace Common.Core.Helpers
{
    public static class DateTimeHelper
    {
        public static long GetTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public static string GetTimeStampString()
        {
            return GetTimeStamp().ToString();
        }
        
        /// <summary>
        /// Seconds outside the range DateTimeOffset accepts are logged, and the file's creation
        /// time is used instead, then DateTime.Now if that is also null; a valid value comes back
        /// as the UTC clock time with Kind Unspecified.
        /// </summary>
        public static DateTime GetDateTimeFromUnixSeconds(long captureTime, string pathToFile)
        {
            DateTime? resultDateTime = null;

            try
            {
                resultDateTime = DateTimeOffset.FromUnixTimeSeconds(captureTime).DateTime;
            }
            catch (ArgumentOutOfRangeException e)
            {
                Log.Warning(e);
            }
                

            if (resultDateTime == null)
                resultDateTime = pathToFile.GetFileCreationTime();

            return resultDateTime ?? DateTime.Now;
        }
        
        public static long GetUnixTimeSeconds(DateTime dateTime)
        {
            // Unspecified values are taken as UTC so the DateTimeOffset constructor does not apply
            // the local offset; Local values are converted with it.
            if (dateTime.Kind == DateTimeKind.Unspecified)
                dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);

            var dto = new DateTimeOffset(dateTime);
            return dto.ToUnixTimeSeconds();
        }
        
        private static readonly string[] DateTimeFormats = { "yyyy:M:d H:m:s", "yyyy:M:d H:m:sszzz", "yyyy:M:d H:m:szzz" };

        /// <summary>
        /// Returns null for null, empty or unparsable input, and the parsed offset is dropped so
        /// only the clock time as written is kept. If the first attempt fails and the string has a
        /// dot, it retries without the fraction, so "2020:05:03 14:07:09.12" parses as 14:07:09.
        /// </summary>
        [CanBeNull]
        public static DateTime? ParseDateTimeString(string dateTimeString)
        {
            DateTime? dateTime = null;
            
            if (!string.IsNullOrEmpty(dateTimeString))
            {
                dateTimeString = dateTimeString.Trim(' ');

                if (TryParseDateTime(dateTimeString, out var parsedDateTime))
                {
                    dateTime = parsedDateTime.DateTime;
                }
                else if (dateTimeString.Contains("."))
                {
                    dateTimeString = PrepareDateTimeString(dateTimeString);

                    if (TryParseDateTime(dateTimeString, out parsedDateTime))
                    {
                        dateTime = parsedDateTime.DateTime;
                    }
                }
            }
            
            return dateTime;
        }

        private static string PrepareDateTimeString(string dateTimeString)
        {
            var positionOfMillisecondDot = dateTimeString.IndexOf('.');
            if (positionOfMillisecondDot < 0)
                return dateTimeString;

            // Removes the dot and up to the next two characters, so two fraction digits are
            // expected; fewer characters after the dot are removed as far as the string goes.
            dateTimeString = dateTimeString.Remove(positionOfMillisecondDot, Math.Min(3, dateTimeString.Length - positionOfMillisecondDot));

            return dateTimeString;
        }
        
        private static bool TryParseDateTime(string dateTimeString, out DateTimeOffset dateTime)
        {
            // Matching is exact, uses the invariant culture and accepts any of the three formats;
            // when the string carries no zone, the local offset is assumed.
            return DateTimeOffset.TryParseExact(dateTimeString, DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime);
        }
    }
}
