/*
 * Brackets an operation with Start and End lines sent to Log.Performance in the form
 * "PerfTest::phase::tag time". The elapsed time is read from the two timestamps, not measured, and
 * at one-second resolution a short phase shows the same time twice. If the action throws, no End
 * line is written.
 */
using Common.Infrastructure.Extensions;
using System;
using System.Threading.Tasks;

namespace Common.Infrastructure.Logics.Loggers
{
    public static class PerformanceLogger
    {
        private const string LogStringFormat = "PerfTest::{0}::{1} {2}";
        /// <summary>
        /// Day, month and year separated by colons, in local time, to the second.
        /// </summary>
        private const string DateTimeFormat = "dd:MM:yyyy HH:mm:ss";
        private const string LogStartTag = "Start";
        private const string LogEndTag = "End";
        private const string LogCancelTag = "Cancel";

        public static void LogExecutionTime(Action action, string phaseName)
        {
            WriteLogStart(phaseName);
            action.Invoke();
            WriteLogEnd(phaseName);
        }

        /// <summary>
        /// The Task is already running when it is passed in, so Start marks when this method was
        /// called, not when the work began. ConfigureAwait(true) writes End on the caller's
        /// captured context.
        /// </summary>
        public static async Task LogExecutionTimeAsync(Task action, string phaseName)
        {
            action.VerifyNotNull(nameof(action));
            WriteLogStart(phaseName);
            await action.ConfigureAwait(true);
            WriteLogEnd(phaseName);
        }

        public static async Task<T> LogExecutionTimeAsync<T>(Func<Task<T>> action, string phaseName)
        {
            WriteLogStart(phaseName);
            // Here the delegate runs after Start is written, so the timing covers the whole call.
            T resultValue = await action.Invoke();
            WriteLogEnd(phaseName);
            return resultValue;
        }

        public static void WriteLogStart(string phaseName)
        {
            WriteLogToFile(string.Format(LogStringFormat, phaseName, LogStartTag, DateTime.Now.ToString(DateTimeFormat)));
        }

        public static void WriteLogEnd(string phaseName)
        {
            WriteLogToFile(string.Format(LogStringFormat, phaseName, LogEndTag, DateTime.Now.ToString(DateTimeFormat)));
        }

        /// <summary>
        /// None of the wrappers write this tag; callers write it themselves when they abandon a
        /// phase.
        /// </summary>
        public static void WriteLogCancel(string phaseName)
        {
            WriteLogToFile(string.Format(LogStringFormat, phaseName, LogCancelTag, DateTime.Now.ToString(DateTimeFormat)));
        }

        private static void WriteLogToFile(string profileResult)
        {
            // Goes to whatever ILog Log holds: the "Performance" NLog logger under FileLog, or a
            // Trace information message under TraceLog.
            Log.Performance(profileResult);
        }
    }
}
