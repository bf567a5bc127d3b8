/*
 * Managed wrapper around a native preview reference. op_MemberSelection reads the first
 * pointer-sized value at m_pPtr as a DBPreview pointer, GetHandle exposes the raw reference, and
 * reset forwards to it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace DBCoreWinWrapper
{
	public sealed partial class PreviewHandle : IDisposable
	{
		private unsafe std.NativePreviewRef* m_pPtr;

		[SpecialName]
		public unsafe dbcore.DBPreview* op_MemberSelection()
		{
			return *(dbcore.DBPreview**)m_pPtr;
		}

		public unsafe void reset()
		{
			this.m_pPtr->reset();
		}

		/// <summary>
		/// Explicit Dispose() reaches DestroyHandle, a false flag reaches FinalizeHandle, and the
		/// attribute admits corrupted-state exceptions from native teardown.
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

		public unsafe std.NativePreviewRef* GetHandle()
		{
			return this.m_pPtr;
		}
	}
}
