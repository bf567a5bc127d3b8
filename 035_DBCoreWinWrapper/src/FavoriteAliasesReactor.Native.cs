/*
 * Keeps a managed copy of the catalog's favourite aliases. The copy is grouped first by entity
 * type and then by a long key.
 */
using System.Collections.Generic;
using dbcore;

namespace DBCoreWinWrapper
{
    internal unsafe partial class FavoriteAliasesReactor
    {
        /// <summary>
        /// Starts the mirror with the aliases that the catalog holds.
        /// </summary>
        internal FavoriteAliasesReactor(ReactorHandle dbReactor)
        {
            _dbReactor = dbReactor;
            // The dictionary is created before the loop that fills it.
            _groupedAliases = new Dictionary<DBEntityType, Dictionary<long, DBFavoriteAliasWrapper>>();
            DBReactor* reactor = _dbReactor.op_MemberSelection();
            // The count is read again on every pass, and each alias is wrapped in a handle of its
            // own before it is grouped.
            for (int index = 0; index < reactor->GetFavoriteAliasCount(); index++)
            {
                AddAliasToGroupedDictionary(new DBFavoriteAliasWrapper(new FavoriteAliasHandle(reactor->GetFavoriteAlias(index))));
            }
        }
    }
}
