/*
 * Default ILog that sends everything to System.Diagnostics.Trace. Fatal goes through Trace.Fail,
 * and both performance channels become ordinary information messages that look the same as Info.
 */
using Common.Infrastructure.Interfaces;
using System.Diagnostics;

namespace Common.Infrastructure.Logics.Loggers
{
    internal class TraceLog : ILog
    {
        public void Fatal(string message)
        {
            Trace.Fail(message);
        }

        public void Error(string message)
        {
            Trace.TraceError(message);
        }

        public void Warning(string message)
        {
            Trace.TraceWarning(message);
        }

        public void Info(string message)
        {
            Trace.TraceInformation(message);
        }

        public void Performance(string message)
        {
            Trace.TraceInformation(message);
        }

        public void PreviewPresetPerformance(string message)
        {
            Trace.TraceInformation(message);
        }
    }
}
