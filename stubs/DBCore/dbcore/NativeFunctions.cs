// Stand-in for the native catalog database (DBCore): the library's free functions that the
// wrapper's helpers (Module1) call: memory, range moves and copies, teardown and assignment.
using System;
using System.Runtime.InteropServices;
using std;

namespace dbcore
{
    public static unsafe class NativeFunctions
    {
        public static void* @new(ulong size)
        {
            return (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
        }

        /// <summary>
        /// Large, aligned allocation; the native heap of the stand-in aligns every block.
        /// </summary>
        public static void* gla(ulong size)
        {
            return @new(size);
        }

        public static void delete(void* block, ulong size)
        {
            Marshal.FreeHGlobal((IntPtr)block);
        }

        public static void gek()
        {
            throw new OverflowException("bad array new length");
        }

        public static void jdb()
        {
            throw new InvalidOperationException("vector too long");
        }

        public static void jfw()
        {
            throw new InvalidOperationException("vector too long");
        }

        /// <summary>
        /// Frees the GC handle that a native holder keeps of a managed object.
        /// </summary>
        public static void iqz(ulong handle)
        {
            GCHandle.FromIntPtr((IntPtr)(long)handle).Free();
        }

        public static rs* jlg(rs* first, rs* last, rs* destination, up* allocator) { return Move(first, last, destination); }
        public static sm* jnc(sm* first, sm* last, sm* destination, ty* allocator) { return Move(first, last, destination); }
        public static NativeHistoryStateRef* jne(NativeHistoryStateRef* first, NativeHistoryStateRef* last, NativeHistoryStateRef* destination, sy* allocator) { return Move(first, last, destination); }
        public static NativeHistoryStateRef* jqi(NativeHistoryStateRef* first, NativeHistoryStateRef* last, NativeHistoryStateRef* destination, sy* allocator) { return Move(first, last, destination); }
        public static NativeHistoryStateRef* jqy(NativeHistoryStateRef* first, NativeHistoryStateRef* last, NativeHistoryStateRef* destination, sy* allocator) { return Move(first, last, destination); }
        public static si* jnh(si* first, si* last, si* destination, sz* allocator) { return Move(first, last, destination); }
        public static au* jnj(au* first, au* last, au* destination, ue* allocator) { return Move(first, last, destination); }
        public static sg* jnk(sg* first, sg* last, sg* destination, tb* allocator) { return Move(first, last, destination); }
        public static nn* jnl(nn* first, nn* last, nn* destination, tc* allocator) { return Move(first, last, destination); }
        public static ma* jnm(ma* first, ma* last, ma* destination, td* allocator) { return Move(first, last, destination); }
        public static no* jnn(no* first, no* last, no* destination, te* allocator) { return Move(first, last, destination); }
        public static mw* jql(mw* first, mw* last, mw* destination, nt* allocator) { return Move(first, last, destination); }
        public static at* jqo(at* first, at* last, at* destination, kd* allocator) { return Move(first, last, destination); }

        public static void jaa(sg* destination, sg* source) { *destination = *source; }
        public static void jac(sm* destination, sm* source) { *destination = *source; }
        public static void mly(au* destination, au* source) { *destination = *source; }
        public static void icn(ha* destination, ha* source) { *destination = *source; }
        public static void mon(sm* destination, sm* source) { *destination = *source; }

        public static void jgy(OpaqueBlock24O* vector, ulong capacity) { Reserve((NativeHistoryStateRef**)vector, capacity); }
        public static void gms(OpaqueBlock24F* vector, ulong capacity) { Reserve((at**)vector, capacity); }

        /// <summary>
        /// Tears an element down and frees it when bit 0 of flags is set; its bytes hold nothing
        /// else to let go of.
        /// </summary>
        public static void joa(sm* element, int flags)
        {
            if ((flags & 1) != 0)
            {
                delete(element, (ulong)sizeof(sm));
            }
        }

        /// <summary>
        /// Tears an element down; its bytes hold nothing to let go of.
        /// </summary>
        public static void ili(sg* element)
        {
        }

        public static void kzk(DBReactor* reactor) { NativeObjects.Destroy(reactor); }
        public static void hgj(DBRefFolder* folder) { NativeObjects.Destroy(folder); }

        public static void jro(DBImgHistoryState* target, DBImgHistoryState* source) { Assign(target, source); }
        public static void jrp(DBSmartFilter* target, DBSmartFilter* source) { Assign(target, source); }
        public static void jrq(DBResource* target, DBResource* source) { Assign(target, source); }
        public static void kxx(DBClause* target, DBClause* source) { Assign(target, source); }
        public static void hcr(DBFilter* target, DBFilter* source) { Assign(target, source); }
        public static void jrr(DBTag* target, DBTag* source) { *target = *source; }
        public static void jrs(DBRefFolderAttrib* target, DBRefFolderAttrib* source) { *target = *source; }
        public static void jrt(DBFilterAttrib* target, DBFilterAttrib* source) { *target = *source; }
        public static void jru(DBSmartFilterAttrib* target, DBSmartFilterAttrib* source) { *target = *source; }

        public static void kzj(DBReactor* reactor, AppInfo* appInfo)
        {
            NativeObjects.Get<Catalog>(reactor).AppMajorVersion = appInfo->MajorVersion;
        }

        /// <summary>
        /// Sets every user attribute of the image back to zero.
        /// </summary>
        public static void hxo(DBUserImgAttrib* userAttrib)
        {
            long[] values = NativeObjects.Get<UserAttribRecord>(userAttrib).Values;
            Array.Clear(values, 0, values.Length);
        }

        // The stand-in has no path or volume queries and no query tokens: these have nothing to set.
        public static void lck(DBEntitySelectQuery* query, at* source) { }
        public static void kzh(DBVolumeSelectQuery* query) { }
        public static void lcg(DBPathSelectQuery* query) { }
        public static void kyq(token_node* node, at* value) { }
        public static void kyq(token_node* node, au* value) { }
        public static void kyq(token_node* node, DBClause* value) { }
        public static void kyq(token_node* node, long value) { }

        private static T* Move<T>(T* first, T* last, T* destination) where T : unmanaged
        {
            long bytes = (long)((byte*)last - (byte*)first);
            Buffer.MemoryCopy(first, destination, bytes, bytes);
            return destination + (last - first);
        }

        /// <summary>
        /// Grows a vector (first, last and end-of-storage pointers) to hold at least capacity
        /// elements, moving the elements it has.
        /// </summary>
        private static void Reserve<T>(T** vector, ulong capacity) where T : unmanaged
        {
            if (capacity <= (ulong)(vector[2] - vector[0]))
            {
                return;
            }
            long count = vector[1] - vector[0];
            T* storage = (T*)@new(capacity * (ulong)sizeof(T));
            if (vector[0] != null)
            {
                Move(vector[0], vector[1], storage);
                delete(vector[0], 0);
            }
            vector[0] = storage;
            vector[1] = storage + count;
            vector[2] = storage + capacity;
        }

        /// <summary>
        /// The target object takes the value of the source object.
        /// </summary>
        private static void Assign(void* target, void* source)
        {
            NativeObjects.Set(*(int*)target, NativeObjects.Get<object>(source));
        }
    }
}
