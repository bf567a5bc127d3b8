// Stand-in for PSFilterHostDll's PluginData: one installed Photoshop filter (.8bf file).
namespace PSFilterHostDll
{
    public sealed class PluginData
    {
        public PluginData(string fileName, string title, string category)
        {
            FileName = fileName;
            Title = title;
            Category = category;
        }

        public string FileName { get; }

        public string Title { get; }

        public string Category { get; }
    }
}
