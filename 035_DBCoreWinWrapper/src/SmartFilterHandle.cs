/*
 * Managed wrapper around a native smart-filter reference. op_MemberSelection reads the first
 * pointer-sized value at m_pPtr as a DBSmartFilter pointer, GetHandle exposes the raw reference,
 * and reset forwards to it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace DBCoreWinWrapper
{
	public sealed partial class SmartFilterHandle : IDisposable
	{
		private unsafe std.NativeSmartFilterRef* m_pPtr;

		[SpecialName]
		public unsafe dbcore.DBSmartFilter* op_MemberSelection()
		{
			return *(dbcore.DBSmartFilter**)m_pPtr;
		}

		public unsafe std.NativeSmartFilterRef* GetHandle()
		{
			return this.m_pPtr;
		}

		/// <summary>
		/// Dispose() passes true and reaches DestroyHandle, while a false flag reaches
		/// FinalizeHandle.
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
