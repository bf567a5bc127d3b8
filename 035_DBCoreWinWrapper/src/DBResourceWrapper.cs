/*
 * Owns a ResourceHandle; Dispose(true) resets it and then disposes the handle object in a finally,
 * so the handle is disposed even if reset throws.
 */
using System;

namespace DBCoreWinWrapper
{
	public class DBResourceWrapper : IDisposable
	{
		internal readonly ResourceHandle _dbResource;

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this._dbResource.reset();
				}
				finally
				{
					this._dbResource.Dispose();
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
