/*
 * Managed wrapper around a native history-state reference. op_MemberSelection reads the first
 * pointer-sized value at m_pPtr as the target DBImgHistoryState pointer, and reset forwards to the
 * reference's own reset.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace DBCoreWinWrapper
{
	public sealed partial class ImageHistoryStateHandle : IDisposable
	{
		private unsafe std.NativeHistoryStateRef* m_pPtr;

		[SpecialName]
		public unsafe dbcore.DBImgHistoryState* op_MemberSelection()
		{
			return *(dbcore.DBImgHistoryState**)m_pPtr;
		}

		public unsafe std.NativeHistoryStateRef* GetHandle()
		{
			return this.m_pPtr;
		}

		/// <summary>
		/// Dispose() passes true and so reaches DestroyHandle, while false reaches FinalizeHandle;
		/// the attribute lets this method handle corrupted-state exceptions such as access
		/// violations.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.DestroyHandle();
			}
			else
			{
				this.FinalizeHandle();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		public unsafe void reset()
		{
			this.m_pPtr->reset();
		}
	}
}
