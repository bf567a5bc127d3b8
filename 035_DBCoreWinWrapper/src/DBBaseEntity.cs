/*
 * Base for entity wrappers: holds a favorite-alias wrapper that only code inside the assembly can
 * set, and makes subclasses supply Id and EntityType.
 */
using System;

namespace DBCoreWinWrapper
{
    public abstract class DBBaseEntity
    {
        protected DBFavoriteAliasWrapper _favoriteAlias;

        public DBFavoriteAliasWrapper FavoriteAlias
        {
            get { return _favoriteAlias; }
            internal set { _favoriteAlias = value; }
        }

        public abstract Int64 Id { get; internal set; }

        public abstract DBEntityType EntityType { get; }
    }
}
