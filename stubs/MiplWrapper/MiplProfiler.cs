// Stand-in for the native image engine's profiler: nested named sections per thread, each written
// to the trace with its duration when it ends.
using System.Collections.Generic;
using System.Diagnostics;

namespace MiplWrapper
{
    public static class MiplProfiler
    {
        [System.ThreadStatic]
        private static Stack<KeyValuePair<string, Stopwatch>> _sections;

        public static void ProfileBegin(string name)
        {
            (_sections ?? (_sections = new Stack<KeyValuePair<string, Stopwatch>>())).Push(new KeyValuePair<string, Stopwatch>(name, Stopwatch.StartNew()));
        }

        /// <summary>
        /// Ends the section begun last on this thread; without one it does nothing.
        /// </summary>
        public static void ProfileEnd()
        {
            if (_sections == null || _sections.Count == 0)
            {
                return;
            }

            var section = _sections.Pop();
            Trace.WriteLine($"Mipl profile {section.Key}: {section.Value.Elapsed.TotalMilliseconds:0.0} ms");
        }
    }
}
