/*
 * Caches user and exiv attributes per image id and attaches them to image objects; disposal only
 * disposes the reactor handle.
 */
using System;
using System.Collections.Generic;

namespace DBCoreWinWrapper
{
	public partial class ImageAttributesReactorWrapper : IDisposable
	{
		private readonly ReactorHandle _dbReactor;

		private Dictionary<long, IDBUserImgAttribWrapper> _userAttributes;

		private Dictionary<long, DBExivImgAttribWrapper> _exivAttributes;

		public void FetchImageAttributes(IDBImageWrapper image)
		{
			IDBUserImgAttribWrapper userAttributes = null;
			DBExivImgAttribWrapper exivAttributes = null;
			// The two caches are checked independently, so an id can hit one and miss the other. A
			// miss stores the fetched value through the indexer, which cannot throw a
			// duplicate-key error. For example, the first call for image 7 fetches both sets and a
			// second call reuses them.
			if (!this._userAttributes.TryGetValue(image.Id, out userAttributes))
			{
				userAttributes = GetImageUserAttributes(image);
				this._userAttributes[image.Id] = userAttributes;
			}
			if (!this._exivAttributes.TryGetValue(image.Id, out exivAttributes))
			{
				exivAttributes = GetImageExivAttributes(image);
				this._exivAttributes[image.Id] = exivAttributes;
			}
			image.UserAttributes = userAttributes;
			image.ExivAttributes = exivAttributes;
		}

		public void Clear()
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
