/*
 * Owns a reactor handle and an image-to-path map handle; disposal resets the reactor, disposes the
 * map, then disposes the reactor.
 */
using System;

namespace DBCoreWinWrapper
{
	public partial class ImageToPathLinker : IDisposable
	{
		private readonly ReactorHandle _dbReactor;

		private readonly ImageToPathMapHandle _imageToPathIdMap;

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this._dbReactor.reset();
				}
				finally
				{
					// The nested finally blocks let each disposal step run even if an earlier step
					// throws.
					try
					{
						this._imageToPathIdMap.Dispose();
					}
					finally
					{
						this._dbReactor.Dispose();
					}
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
