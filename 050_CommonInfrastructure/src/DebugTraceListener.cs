/*
 * A trace listener that discards Write output and logs each WriteLine message as an error,
 * prefixed with "Binding error: ".
 */
using System.Diagnostics;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Infrastructure
{
    public class DebugTraceListener : TraceListener
    {
        public override void Write(string message)
        {
        }

        public override void WriteLine(string message)
        {
            Log.Error("Binding error: " + message);
        }
    }
}
