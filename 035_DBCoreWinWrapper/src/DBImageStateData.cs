/*
 * Plain holder for one image state: an identifier, a name, data text, a hash, crop information, an
 * orientation, an original flag and a list of resource paths. Every property is a virtual get/set
 * pair over its own field with no validation, so nulls and empty strings pass through unchanged.
 */
using System;
using System.Collections.Generic;
using DBCoreWinWrapper;
using std;

namespace DBCoreWinWrapper
{
	public class DBImageStateData : IDBImageStateData, IDisposable
	{
		private string _guid;

		private string _name;

		private string _data;

		private string _hash;

		private string _cropInfo;

		private long _imageOrientation;

		private bool _isOriginal;

		private List<OSPath> _resourcesNames;

		public DBImageStateData()
		{
		}

		public virtual string Guid
		{
			get
			{
				return this._guid;
			}
			set
			{
				this._guid = value;
			}
		}

		public virtual string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this._name = value;
			}
		}

		public virtual string Data
		{
			get
			{
				return this._data;
			}
			set
			{
				this._data = value;
			}
		}

		public virtual string Hash
		{
			get
			{
				return this._hash;
			}
			set
			{
				this._hash = value;
			}
		}

		public virtual bool IsOriginal
		{
			get
			{
				return this._isOriginal;
			}
			set
			{
				this._isOriginal = value;
			}
		}

		public virtual string CropInfo
		{
			get
			{
				return this._cropInfo;
			}
			set
			{
				this._cropInfo = value;
			}
		}

		public virtual long ImageOrientation
		{
			get
			{
				return this._imageOrientation;
			}
			set
			{
				this._imageOrientation = value;
			}
		}

		/// <summary>
		/// Stored by reference, so the list a caller assigns is the same list later readers get and
		/// can mutate.
		/// </summary>
		public virtual List<OSPath> ResourcesNames
		{
			get
			{
				return this._resourcesNames;
			}
			set
			{
				this._resourcesNames = value;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
