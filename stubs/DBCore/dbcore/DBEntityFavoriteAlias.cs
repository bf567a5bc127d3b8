// Stand-in for the native catalog database (DBCore): a favourite alias, which marks a catalog
// entity as a favourite.
namespace dbcore
{
    public struct DBEntityFavoriteAlias
    {
        internal int _id;

        public EntityType GetEntityType()
        {
            return NativeObjects.Get<FavoriteAliasRecord>(_id).EntityType;
        }

        public long GetEntityId()
        {
            return NativeObjects.Get<FavoriteAliasRecord>(_id).EntityId;
        }
    }
}
