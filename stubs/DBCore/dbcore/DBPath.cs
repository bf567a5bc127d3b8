// Stand-in for the native catalog database (DBCore): a file or folder path of the catalog, kept
// with '/' separators.
namespace dbcore
{
    public struct DBPath
    {
        internal int _id;

        public long GetId()
        {
            return NativeObjects.Get<PathRecord>(_id).Id;
        }

        public string GetPath()
        {
            return NativeObjects.Get<PathRecord>(_id).Path;
        }
    }
}
