// Stand-in for the native catalog database (DBCore): the layout every shared pointer and native
// reference of the catalog has, the object pointer first and then its use count.
using System;
using System.Runtime.InteropServices;

namespace std
{
    public unsafe struct SharedBlock
    {
        public void* Object;
        public int* Count;

        internal static SharedBlock Make(void* nativeObject)
        {
            SharedBlock block;
            block.Object = nativeObject;
            block.Count = (int*)Marshal.AllocHGlobal(sizeof(int));
            *block.Count = 1;
            return block;
        }

        /// <summary>
        /// Drops this pointer's share; the last one frees the native object.
        /// </summary>
        public void reset()
        {
            if (Count != null)
            {
                (*Count)--;
                if (*Count == 0)
                {
                    dbcore.NativeObjects.Delete(Object);
                    Marshal.FreeHGlobal((IntPtr)Count);
                }
            }
            Object = null;
            Count = null;
        }
    }
}
