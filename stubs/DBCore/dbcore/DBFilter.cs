// Stand-in for the native catalog database (DBCore): a filter, a set of images.
namespace dbcore
{
    public struct DBFilter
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
