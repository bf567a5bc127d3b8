/*
 * Holds a native reactor handle; disposal disposes the handle object without first resetting it,
 * unlike DBReactorWrapper.
 */
using System;

namespace DBCoreWinWrapper
{
	public partial class FoldersCreator : IDisposable
	{
		private readonly ReactorHandle _dbReactor;

		public void Reset()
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
