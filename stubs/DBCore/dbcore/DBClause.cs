// Stand-in for the native catalog database (DBCore): a query condition on attribute columns.
namespace dbcore
{
    public unsafe struct DBClause
    {
        internal int _id;

        /// <summary>
        /// This clause becomes "this AND other".
        /// </summary>
        public void AddAssign(DBClause* other)
        {
            NativeObjects.Set(_id, NativeObjects.Get<Clause>(_id).And(NativeObjects.Get<Clause>(other)));
        }

        /// <summary>
        /// This clause becomes "this OR other".
        /// </summary>
        public void OrAssign(DBClause* other)
        {
            NativeObjects.Set(_id, NativeObjects.Get<Clause>(_id).Or(NativeObjects.Get<Clause>(other)));
        }
    }
}
