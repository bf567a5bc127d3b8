/*
 * Carries an image, its sequence of states and the index of the current state as one object; every
 * property is settable and the constructor writes the fields directly. Nothing here checks the
 * index against the sequence, and a lazy States sequence is enumerated afresh by each reader.
 */
using System.Collections.Generic;

namespace DBCoreWinWrapper
{
	public class SetImageStatesDTO
	{
		private IDBImageWrapper _image;

		private IEnumerable<IDBImageStateWrapper> _states;

		private long _currentStateIndex;

		public IDBImageWrapper Image
		{
			get
			{
				return this._image;
			}
			set
			{
				this._image = value;
			}
		}

		public IEnumerable<IDBImageStateWrapper> States
		{
			get
			{
				return this._states;
			}
			set
			{
				this._states = value;
			}
		}

		public long CurrentStateIndex
		{
			get
			{
				return this._currentStateIndex;
			}
			set
			{
				this._currentStateIndex = value;
			}
		}

		public SetImageStatesDTO(IDBImageWrapper image, IEnumerable<IDBImageStateWrapper> states, long currentStateIndex)
		{
			this._image = image;
			this._states = states;
			this._currentStateIndex = currentStateIndex;
		}
	}
}
