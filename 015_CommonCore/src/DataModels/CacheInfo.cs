/*
 * Immutable pairing of a cache key with a resource name, both fixed by the constructor.
 */
namespace Common.Core.DataModels
{
    public class CacheInfo
    {
        public string Key { get; }
        public string ResourceName { get; }

        public CacheInfo(string key, string resourceName)
        {
            this.Key = key;
            this.ResourceName = resourceName;
        }
    }
}
