using System;

namespace DBCoreWinWrapper
{
    public unsafe partial class DBFavoriteAliasWrapper
    {
        internal DBFavoriteAliasWrapper(FavoriteAliasHandle dbEntityFavoriteAlias)
        {
            _dbEntityFavoriteAlias = dbEntityFavoriteAlias;
        }

        /// <summary>
        /// The id of the entity that the alias marks as a favourite.
        /// </summary>
        public Int64 EntityId
        {
            get { return _dbEntityFavoriteAlias.op_MemberSelection()->GetEntityId(); }
        }
    }
}
