/*
 * Builds a clause wrapper holding the given native clause handle.
 */
namespace DBCoreWinWrapper
{
    public unsafe partial class DBClauseWrapper
    {
        internal DBClauseWrapper(ClauseHandle clause)
        {
            _clause = clause;
        }
    }
}
