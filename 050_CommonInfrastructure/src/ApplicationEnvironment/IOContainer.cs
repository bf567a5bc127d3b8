/*
 * Holds one process-wide Unity container. Init keeps the first value set and ignores later calls
 * until Clear swaps the field to null and disposes the container it removed.
 */
using System.Threading;
using Unity;

namespace Common.Infrastructure.ApplicationEnvironment
{
    public static class IOContainer
    {
        private static IUnityContainer _instance;
        public static IUnityContainer Instance => _instance;

        public static void Init(IUnityContainer container)
        {
            Interlocked.CompareExchange(ref _instance, container, null);
        }

        public static void Clear()
        {
            var inst = _instance;
            if (Interlocked.CompareExchange(ref _instance, null, inst) == inst && inst != null)
                inst.Dispose();
        }
    }
}
