/*
 * ILog implementation that writes to three named NLog loggers and also mirrors the general levels
 * to System.Diagnostics.Trace. If logging is disabled or logger creation throws, the loggers stay
 * null and the null-conditional calls skip NLog. In that case Fatal through Info still reach
 * Trace, but Performance and PreviewPresetPerformance output is lost.
 */
using Common.Infrastructure.Interfaces;
using NLog;
using System.Diagnostics;

namespace Common.Infrastructure.Logics.Loggers
{
    internal class FileLog : ILog
    {
        private readonly ILogger _logger;
        private readonly ILogger _loggerPerformance;
        private readonly ILogger _loggerPreviewPresetPerformance;

        public FileLog()
        {
            try
            {
                if (LogManager.IsLoggingEnabled())
                {
                    _logger = LogManager.GetLogger("Common");
                    _loggerPerformance = LogManager.GetLogger("Performance");
                    _loggerPreviewPresetPerformance = LogManager.GetLogger("PreviewPresetPerformance");
                }
            }
            catch
            {
                // ignored
            }
        }

        public void Fatal(string message)
        {
            _logger?.Fatal(message);
            // Trace.Fail, not a trace message, so listeners handle a fatal entry as an assertion
            // failure.
            Trace.Fail(message);
        }

        public void Error(string message)
        {
            _logger?.Error(message);
            Trace.TraceError(message);
        }

        public void Warning(string message)
        {
            _logger?.Warn(message);
            Trace.TraceWarning(message);
        }

        public void Info(string message)
        {
            _logger?.Info(message);
            Trace.TraceInformation(message);
        }

        public void Performance(string message)
        {
            // Unlike the general levels, this output is not mirrored to Trace.
            _loggerPerformance?.Info(message);
        }

        public void PreviewPresetPerformance(string message)
        {
            _loggerPreviewPresetPerformance?.Info(message);
        }
    }
}
