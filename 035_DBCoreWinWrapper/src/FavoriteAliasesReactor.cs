/*
 * Keeps favorite aliases in the native store and mirrors them in a managed cache grouped by entity
 * type, then entity id. Add and Remove write to the native reactor first and update the entity's
 * FavoriteAlias and the cache only if that call returns; Update writes natively only. Lookups and
 * the full listing read the cache alone. Each native call borrows an alias handle that is disposed
 * in a finally.
 */
using System;
using System.Collections.Generic;

namespace DBCoreWinWrapper
{
	internal partial class FavoriteAliasesReactor : IDisposable
	{
		private readonly ReactorHandle _dbReactor;

		/// <summary>
		/// Entity type to (entity id to alias), so the cache holds at most one alias per type and
		/// id pair.
		/// </summary>
		private Dictionary<DBEntityType, Dictionary<long, DBFavoriteAliasWrapper>> _groupedAliases;

		public unsafe void AddFavoriteAlias(DBBaseEntity dbEntityWrapper, DBFavoriteAliasWrapper favoriteAlias)
		{
			FavoriteAliasHandle aliasHandle = null;
			// aliasHandle starts null and is set through the ref parameter; the finally disposes
			// it even when the native save throws, and in that case the entity and the cache are
			// left untouched.
			favoriteAlias.get_FavoriteAlias(ref aliasHandle);
			try
			{
				this._dbReactor.op_MemberSelection()->SaveFavoriteAlias(aliasHandle.GetPointer());
			}
			finally
			{
				aliasHandle.Dispose();
			}
			dbEntityWrapper.FavoriteAlias = favoriteAlias;
			AddAliasToGroupedDictionary(favoriteAlias);
		}

		public unsafe void RemoveFavoriteAlias(DBBaseEntity baseEntity, DBFavoriteAliasWrapper favoriteAlias)
		{
			FavoriteAliasHandle aliasHandle = null;
			favoriteAlias.get_FavoriteAlias(ref aliasHandle);
			try
			{
				this._dbReactor.op_MemberSelection()->RemoveFavoriteAlias(aliasHandle.GetPointer());
			}
			finally
			{
				aliasHandle.Dispose();
			}
			// Removing an id the cache does not hold does nothing.
			RemoveAliasFromGroupedDictionary(favoriteAlias);
			baseEntity.FavoriteAlias = null;
		}

		public unsafe void UpdateFavoriteAlias(DBFavoriteAliasWrapper favoriteAlias)
		{
			FavoriteAliasHandle aliasHandle = null;
			favoriteAlias.get_FavoriteAlias(ref aliasHandle);
			try
			{
				// Same native call as AddFavoriteAlias; the cache stays keyed by the type and id
				// the alias had when it was added.
				this._dbReactor.op_MemberSelection()->SaveFavoriteAlias(aliasHandle.GetPointer());
			}
			finally
			{
				aliasHandle.Dispose();
			}
		}

		public ICollection<DBFavoriteAliasWrapper> GetAllFavoriteAliases()
		{
			// Builds a new list on each call, so callers can modify it without touching the cache.
			List<DBFavoriteAliasWrapper> aliases = new List<DBFavoriteAliasWrapper>();
			foreach (DBEntityType entityType in this._groupedAliases.Keys)
			{
				aliases.AddRange(this._groupedAliases[entityType].Values);
			}
			return aliases;
		}

		internal DBFavoriteAliasWrapper GetFavoriteAliasByEntity(DBBaseEntity DbEntity)
		{
			return GetFavoriteAliasBy(DbEntity.EntityType, DbEntity.Id);
		}

		private void AddAliasToGroupedDictionary(DBFavoriteAliasWrapper favoriteAlias)
		{
			if (favoriteAlias != null)
			{
				DBEntityType entityType = favoriteAlias.EntityType;
				if (!this._groupedAliases.ContainsKey(entityType) || this._groupedAliases[entityType] == null)
				{
					Dictionary<long, DBFavoriteAliasWrapper> aliasesById = new Dictionary<long, DBFavoriteAliasWrapper>();
					this._groupedAliases.Add(entityType, aliasesById);
				}
				// Dictionary.Add throws ArgumentException if this type already holds an alias for
				// the same entity id.
				this._groupedAliases[entityType].Add(favoriteAlias.EntityId, favoriteAlias);
			}
		}

		private void RemoveAliasFromGroupedDictionary(DBFavoriteAliasWrapper favoriteAlias)
		{
			if (favoriteAlias != null)
			{
				DBEntityType entityType = favoriteAlias.EntityType;
				if (this._groupedAliases.ContainsKey(entityType) && this._groupedAliases[entityType] != null)
				{
					this._groupedAliases[entityType].Remove(favoriteAlias.EntityId);
				}
			}
		}

		private DBFavoriteAliasWrapper GetFavoriteAliasBy(DBEntityType entityType, long originalEntityId)
		{
			Dictionary<long, DBFavoriteAliasWrapper> aliasesById = null;
			DBFavoriteAliasWrapper favoriteAlias = null;
			if (this._groupedAliases.TryGetValue(entityType, out aliasesById))
			{
				aliasesById.TryGetValue(originalEntityId, out favoriteAlias);
			}
			// Null when either the type group or the id is absent.
			return favoriteAlias;
		}

		public void ClearAliases()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this._dbReactor.Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
