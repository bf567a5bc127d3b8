// Stand-in for the native catalog database (DBCore): new and delete of the shared pointers that
// the wrapper's handles hold. T is one of the pointer structs, all laid out as a SharedBlock.
using System.Runtime.InteropServices;

namespace std
{
    public static unsafe class SharedPointer
    {
        /// <summary>
        /// Puts the pointer on the native heap; the new holder takes over its share.
        /// </summary>
        public static T* New<T>(T pointer) where T : unmanaged
        {
            T* holder = (T*)Marshal.AllocHGlobal(sizeof(T));
            *holder = pointer;
            return holder;
        }

        /// <summary>
        /// A second holder that shares the object of the first one.
        /// </summary>
        public static T* Copy<T>(T* source) where T : unmanaged
        {
            SharedBlock* block = (SharedBlock*)source;
            if (block->Count != null)
            {
                (*block->Count)++;
            }
            return New(*source);
        }

        /// <summary>
        /// Drops the holder's share and frees the holder.
        /// </summary>
        public static void Delete<T>(T* holder) where T : unmanaged
        {
            if (holder != null)
            {
                ((SharedBlock*)holder)->reset();
                Marshal.FreeHGlobal((System.IntPtr)holder);
            }
        }
    }
}
