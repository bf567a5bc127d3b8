// Stand-in for the native catalog database (DBCore): a smart filter.
namespace dbcore
{
    public struct DBSmartFilter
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
    }
}
