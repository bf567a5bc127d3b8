// Stand-in for the native image engine's scoped profiler: a MiplProfiler section from creation to
// Dispose.
using System;

namespace MiplWrapper
{
    public class MiplScopeProfiler : IDisposable
    {
        public MiplScopeProfiler(string name)
        {
            MiplProfiler.ProfileBegin(name);
        }

        public void Dispose()
        {
            MiplProfiler.ProfileEnd();
        }
    }
}
