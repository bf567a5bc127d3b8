/*
 * Fluent builder over a native image-select query. Each method forwards one criterion to the
 * native object reached through op_MemberSelection and returns this, so calls chain, for example
 * query.Trash(false).Rating(3).Where(clause). Criteria reach the native query in the order the
 * calls are made. Dispose resets the query handle and disposes it in a finally.
 */
using System;
using System.Runtime.InteropServices;

namespace DBCoreWinWrapper
{
	public partial class DBImageSelectWrapper : IDisposable
	{
		internal readonly ImgSelectQueryHandle DBQuery;

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					DBQuery.reset();
				}
				finally
				{
					DBQuery.Dispose();
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public unsafe DBImageSelectWrapper Filter(int filterId)
		{
			DBQuery.op_MemberSelection()->Filter(filterId);
			return this;
		}

		public unsafe DBImageSelectWrapper RefFolder(DBRefFolderWrapper folder)
		{
			// Dereferences folder without a check, so a null argument throws
			// NullReferenceException before the native call; the same holds for clause and path
			// below.
			DBQuery.op_MemberSelection()->RefFolder(folder.refFolder.GetPointer());
			return this;
		}

		public unsafe DBImageSelectWrapper JoinUserAttribute(DBClauseWrapper clause)
		{
			DBQuery.op_MemberSelection()->JoinUserAttribute(clause._clause.GetPointer());
			return this;
		}

		public unsafe DBImageSelectWrapper JoinExivAttribute(DBClauseWrapper clause)
		{
			DBQuery.op_MemberSelection()->JoinExivAttribute(clause._clause.GetPointer());
			return this;
		}

		public unsafe DBImageSelectWrapper Where(DBClauseWrapper clause)
		{
			((dbcore.DBEntitySelectQuery*)DBQuery.op_MemberSelection())->Where(clause._clause.GetPointer());
			return this;
		}

		/// <summary>
		/// MarshalAs U1 marshals the bool as a single byte.
		/// </summary>
		public unsafe DBImageSelectWrapper Trash([MarshalAs(UnmanagedType.U1)] bool state)
		{
			DBQuery.op_MemberSelection()->Trash(state);
			return this;
		}

		public unsafe DBImageSelectWrapper Rating(int rating)
		{
			DBQuery.op_MemberSelection()->Rating(rating);
			return this;
		}

		public unsafe DBImageSelectWrapper TargetImageId(int id)
		{
			DBQuery.op_MemberSelection()->TargetImageId(id);
			return this;
		}

		public unsafe DBImageSelectWrapper Path(DBPathWrapper path)
		{
			DBQuery.op_MemberSelection()->Path(path.path.GetPointer());
			return this;
		}
	}
}
