/*
 * Owns a PreviewHandle; Dispose(true) resets it and then disposes the handle object in a finally,
 * so the handle is disposed even if reset throws.
 */
using System;

namespace DBCoreWinWrapper
{
	public class DBPreviewWrapper : IDisposable
	{
		internal readonly PreviewHandle _dbPreview;

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this._dbPreview.reset();
				}
				finally
				{
					this._dbPreview.Dispose();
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
