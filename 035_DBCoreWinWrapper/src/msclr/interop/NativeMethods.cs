using System;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Frees a string buffer of the native heap; a null buffer is let be.
        /// </summary>
        internal static unsafe void DeleteArray(sbyte* array)
        {
            Marshal.FreeHGlobal((IntPtr)array);
        }
    }
}
