/*
 * Managed wrapper around a native resource reference. op_MemberSelection reads the first
 * pointer-sized value at m_pPtr as a DBResource pointer, GetHandle exposes the raw reference, and
 * reset forwards to it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace DBCoreWinWrapper
{
	public sealed partial class ResourceHandle : IDisposable
	{
		private unsafe std.NativeResourceRef* m_pPtr;

		[SpecialName]
		public unsafe dbcore.DBResource* op_MemberSelection()
		{
			return *(dbcore.DBResource**)m_pPtr;
		}

		public unsafe std.NativeResourceRef* GetHandle()
		{
			return this.m_pPtr;
		}

		/// <summary>
		/// True routes to DestroyHandle and false to FinalizeHandle; corrupted-state exceptions may
		/// be handled here.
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
