/*
 * Owns a SmartFilterHandle and reports itself as DBEntityType.SmartFilter, the key
 * FavoriteAliasesReactor uses to group its alias; disposal resets and then disposes the handle.
 */
using System;

namespace DBCoreWinWrapper
{
	public partial class DBSmartFilterWrapper : DBBaseEntity, IDisposable
	{
		internal readonly SmartFilterHandle smartFilter;

		public override DBEntityType EntityType
		{
			get
			{
				return DBEntityType.SmartFilter;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.smartFilter.reset();
				}
				finally
				{
					this.smartFilter.Dispose();
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
