/*
 * Managed wrapper around a native reactor reference; op_MemberSelection reads the first
 * pointer-sized value at m_pPtr as the DBReactor pointer that the wrappers call through.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace DBCoreWinWrapper
{
	public sealed partial class ReactorHandle : IDisposable
	{
		private unsafe std.NativeReactorRef* m_pPtr;

		[SpecialName]
		public unsafe dbcore.DBReactor* op_MemberSelection()
		{
			return *(dbcore.DBReactor**)m_pPtr;
		}

		public unsafe void reset()
		{
			this.m_pPtr->reset();
		}

		/// <summary>
		/// Dispose() passes true and reaches DestroyHandle, while false reaches FinalizeHandle.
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
	}
}
