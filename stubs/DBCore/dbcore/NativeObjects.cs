// Stand-in for the native catalog database (DBCore): the native heap. A native object is a small
// unmanaged block whose first field is an id; the managed object behind it sits in a table keyed
// by that id.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace dbcore
{
    internal static unsafe class NativeObjects
    {
        private static readonly Dictionary<int, object> _objects = new Dictionary<int, object>();
        private static int _lastId;

        /// <summary>
        /// Allocates a native object of type T (a struct whose first field is the int id) for the
        /// managed object.
        /// </summary>
        internal static T* New<T>(object managed) where T : unmanaged
        {
            T* native = (T*)Marshal.AllocHGlobal(sizeof(T));
            lock (_objects)
            {
                _lastId++;
                _objects.Add(_lastId, managed);
                *(int*)native = _lastId;
            }
            return native;
        }

        internal static TManaged Get<TManaged>(int id)
        {
            lock (_objects)
            {
                return (TManaged)_objects[id];
            }
        }

        internal static TManaged Get<TManaged>(void* native)
        {
            return Get<TManaged>(*(int*)native);
        }

        internal static void Set(int id, object managed)
        {
            lock (_objects)
            {
                _objects[id] = managed;
            }
        }

        /// <summary>
        /// Runs the destructor: the managed object is let go, the native block stays.
        /// </summary>
        internal static void Destroy(void* native)
        {
            lock (_objects)
            {
                _objects.Remove(*(int*)native);
            }
        }

        internal static void Delete(void* native)
        {
            if (native != null)
            {
                Destroy(native);
                Marshal.FreeHGlobal((IntPtr)native);
            }
        }

        /// <summary>
        /// A new shared pointer (the SharedBlock layout of T) that owns a new native object of type
        /// TObject for the managed object.
        /// </summary>
        internal static T Share<T, TObject>(object managed) where T : unmanaged where TObject : unmanaged
        {
            std.SharedBlock block = std.SharedBlock.Make(New<TObject>(managed));
            return *(T*)&block;
        }

        /// <summary>
        /// The managed object behind the object that a shared pointer points at.
        /// </summary>
        internal static TManaged Shared<TManaged>(void* sharedPointer)
        {
            return Get<TManaged>(((std.SharedBlock*)sharedPointer)->Object);
        }
    }
}
