/*
 * Owns an ImageHistoryStateHandle and lends out new handles built from it; on disposal it resets
 * the held handle and then disposes it.
 */
using System;

namespace DBCoreWinWrapper
{
	public partial class DBImageStateWrapper : IDBImageStateWrapper, IDisposable
	{
		private readonly ImageHistoryStateHandle imageHistoryState;

		public virtual void GetImageHistoryState(ref ImageHistoryStateHandle rhs)
		{
			// Overwrites rhs without disposing whatever it referred to before.
			rhs = new ImageHistoryStateHandle(this.imageHistoryState);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.imageHistoryState.reset();
				}
				finally
				{
					this.imageHistoryState.Dispose();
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
