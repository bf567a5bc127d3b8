/*
 * Wraps a native volume. VolumeHandle owns a block typed OpaqueBlock16A and exposes the DBVolume
 * inside it, and DBVolumeWrapper resets and then disposes that handle.
 */
using System;
using std;
using dbcore;

namespace DBCoreWinWrapper
{
    public sealed unsafe partial class VolumeHandle : IDisposable
    {
        private OpaqueBlock16A* pPtr;

        /// <summary>
        /// Reads the first pointer-sized word of the block as the DBVolume pointer, the same read
        /// the other handles make on their shared-pointer types.
        /// </summary>
        public DBVolume* op_MemberSelection()
        {
            return *(DBVolume**)pPtr;
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                DestructPointer();
            }
            else
            {
                FinalizePointer();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public OpaqueBlock16A* GetPointer()
        {
            return pPtr;
        }

        public void reset()
        {
            Module1.ResetVolumePointer(pPtr);
        }
    }

    public unsafe class DBVolumeWrapper : IDisposable
    {
        internal readonly VolumeHandle volume;

        private void _reset()
        {
            volume.reset();
        }

        /// <summary>
        /// The reset comes before the handle is disposed, and the finally still disposes the handle
        /// if the reset throws.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // dispose managed resources
                try
                {
                    // free unmanaged resources
                    _reset();
                }
                finally //try
                {
                    // destruct members
                    ((IDisposable)volume).Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
