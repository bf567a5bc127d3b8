/*
 * Mutable record linking a filter ID to its cache, key and preview file names.
 */
namespace Common.Core.DataModels
{
    public class CachePreview
    {
        public uint FilterID { get; set; }
        public string CacheFileName { get; set; }
        public string KeyFileName { get; set; }
        public string FilePreviewName { get; set; }
    }
}
