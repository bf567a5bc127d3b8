/*
 * Cleanup objects for marshaling. A marshal_context collects objects in _clean_up_list and, when
 * disposed, disposes each IDisposable among them in insertion order, skipping the rest. The string
 * holders free their native buffers on disposal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace msclr.interop
{
	internal class context_node_base
	{
		/// <summary>
		/// NullContextNode hides this static field with its own false value, so the value read
		/// depends on the type the field is accessed through.
		/// </summary>
		public static bool _Needs_Context = true;
	}

	internal class PinnedStringHandle : context_node_base, IDisposable
	{
		private unsafe sbyte* _ptr;

		private unsafe void FreeBuffer()
		{
			NativeMethods.DeleteArray(this._ptr);
		}

		protected virtual void Dispose(bool disposing)
		{
			// FreeBuffer runs whether disposing is true or false.
			FreeBuffer();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal class UnicodeStringMarshaler : context_node_base, IDisposable
	{
		private IntPtr _ip;

		public unsafe UnicodeStringMarshaler(char** _to_object, string _from_object)
		{
			// StringToHGlobalUni copies the string as null-terminated UTF-16 into unmanaged memory
			// and returns IntPtr.Zero for a null string, which FreeBuffer then skips.
			this._ip = Marshal.StringToHGlobalUni(_from_object);
			*_to_object = (char*)this._ip.ToPointer();
		}

		private void FreeBuffer()
		{
			if (this._ip != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(this._ip);
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			FreeBuffer();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal class marshal_context : IDisposable
	{
		internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

		private void CleanUp()
		{
			foreach (object item in this._clean_up_list)
			{
				IDisposable disposable = item as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				CleanUp();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public class NestedMarker
		{
		}
	}

	internal class NullContextNode : context_node_base
	{
		public new static bool _Needs_Context = false;
	}
}
