/*
 * Wraps a native std.OpaqueBlock16G whose first pointer-sized value op_MemberSelection reads as a
 * std.NativeImageToPathMap pointer. Dispose(true) calls DestroyHandle and Dispose(false) calls
 * FinalizeHandle.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace DBCoreWinWrapper
{
	public sealed partial class ImageToPathMapHandle : IDisposable
	{
		private unsafe std.OpaqueBlock16G* m_pPtr;

		[SpecialName]
		public unsafe std.NativeImageToPathMap* op_MemberSelection()
		{
			return *(std.NativeImageToPathMap**)m_pPtr;
		}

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
