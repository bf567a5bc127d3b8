// Stand-in for the native catalog database (DBCore): an image of the catalog.
namespace dbcore
{
    public struct DBImage
    {
        internal int _id;

        public long GetId()
        {
            return NativeObjects.Get<ImageRecord>(_id).Id;
        }

        public string GetGuid()
        {
            return NativeObjects.Get<ImageRecord>(_id).Guid;
        }
    }
}
