// Stand-in for the native catalog database (DBCore): a reference folder, a catalogued folder with its path.
namespace dbcore
{
    public struct DBRefFolder
    {
        internal int _id;

        public long GetId()
        {
            return NativeObjects.Get<EntityRecord>(_id).Id;
        }

        public void SetId(long id)
        {
            NativeObjects.Get<EntityRecord>(_id).Id = id;
        }

        public long GetPathId()
        {
            return NativeObjects.Get<EntityRecord>(_id).PathId;
        }
    }
}
