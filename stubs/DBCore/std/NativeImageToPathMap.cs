// Stand-in for the native catalog database (DBCore): a map from image id to path id.
using System.Collections.Generic;

namespace std
{
    public struct NativeImageToPathMap
    {
        internal int _id;

        private Dictionary<long, long> Map
        {
            get { return dbcore.NativeObjects.Get<Dictionary<long, long>>(_id); }
        }

        public void insert(long imageId, long pathId)
        {
            Map[imageId] = pathId;
        }

        public long at(long imageId)
        {
            return Map[imageId];
        }
    }
}
