using Common.Infrastructure.Interfaces;
using System;

namespace Common.Infrastructure.Logics.Loggers
{
    /// <summary>
    /// Static facade that starts with TraceLog, so logging works before Initialize is called.
    /// </summary>
    public static class Log
    {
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
            // Only the stack trace is written, not the message or the exception type. An exception
            // that was never thrown has a null StackTrace.
            _logger.Error(ex.StackTrace);
        }

        public static void Error(string message)
        {
            _logger.Error(message);
        }

        public static void Warning(string message)
        {
            _logger.Warning(message);
        }

        public static void Warning(Exception ex)
        {
            // Like Error(Exception), this writes only the stack trace.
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
