// Stand-in for the native catalog database (DBCore): the base of the select queries; an image
// query is reached through it as well.
using std;

namespace dbcore
{
    public unsafe struct DBEntitySelectQuery
    {
        internal int _id;

        /// <summary>
        /// Keeps the entities that meet the clause; an image's row is its user attributes.
        /// </summary>
        public void Where(ClauseSharedPtr* clause)
        {
            ImageSelectQuery query = NativeObjects.Get<ImageSelectQuery>(_id);
            Catalog catalog = query.Catalog;
            query.Join(NativeObjects.Shared<Clause>(clause), image => catalog.UserAttribs[image.Id]);
        }
    }
}
