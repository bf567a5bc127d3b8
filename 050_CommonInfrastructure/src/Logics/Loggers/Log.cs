/*
 * Static logging facade that forwards each call to one ILog. It starts as a TraceLog, and
 * Initialize replaces it; LogSettings uses this to install FileLog when NLog logging is enabled.
 */
using Common.Infrastructure.Interfaces;
using System;

namespace Common.Infrastructure.Logics.Loggers
{
    public static class Log
    {
        /// <summary>
        /// Non-null from the start, so Log can be called before LogSettings.Initialize runs.
        /// </summary>
        private static ILog _logger = new TraceLog();

        internal static void Initialize(ILog log)
        {
            _logger = log;
        }

        public static void Fatal(string message)
        {
            _logger.Fatal(message);
        }

        public static void Error(Exception ex)
        {
            // The exception type, message and stack trace (if any) are written.
            _logger.Error(ex.ToString());
        }

        public static void Error(string message)
        {
            _logger.Error(message);
        }

        public static void Warning(string message)
        {
            _logger.Warning(message);
        }

        /// <summary>
        /// The type and message are left out; an exception that was created but never thrown has a
        /// null StackTrace, so a null message is passed on.
        /// </summary>
        public static void Warning(Exception ex)
        {
            // This writes only the stack trace.
            _logger.Warning(ex.StackTrace);
        }

        public static void Info(string message)
        {
            _logger.Info(message);
        }

        public static void Performance(string message)
        {
            _logger.Performance(message);
        }

        public static void PreviewPresetPerformance(string message)
        {
            _logger.PreviewPresetPerformance(message);
        }
    }
}
