// Stand-in for the native catalog database (DBCore): the user attributes of an image (rating,
// colour, trash, marker, trashed date, lost). Values set here are the catalog's.
using std;

namespace dbcore
{
    public struct DBUserImgAttrib
    {
        internal int _id;

        private UserAttribRecord Record
        {
            get { return NativeObjects.Get<UserAttribRecord>(_id); }
        }

        public long GetValue(UserImgAttribColumn column)
        {
            return Record.Values[(int)column];
        }

        public void SetValue(UserImgAttribColumn column, long value)
        {
            Record.Values[(int)column] = value;
        }

        /// <summary>
        /// The clause "the column has this image's value".
        /// </summary>
        public ClauseSharedPtr GetClause(UserImgAttribColumn column)
        {
            return NativeObjects.Share<ClauseSharedPtr, DBClause>(Clause.Equal(column, GetValue(column)));
        }

        public ClauseSharedPtr SelectMin(UserImgAttribColumn column)
        {
            return NativeObjects.Share<ClauseSharedPtr, DBClause>(Clause.Min(column));
        }

        public ClauseSharedPtr SelectMax(UserImgAttribColumn column)
        {
            return NativeObjects.Share<ClauseSharedPtr, DBClause>(Clause.Max(column));
        }
    }
}
