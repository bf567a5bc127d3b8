/*
 * Wraps a native DBExivImgAttrib object behind ExivAttribHandle, which owns the shared-pointer
 * block. DBExivImgAttribWrapper releases it by resetting the pointer and then disposing the
 * handle.
 */
using System;
using std;
using dbcore;

namespace DBCoreWinWrapper
{
    public sealed unsafe partial class ExivAttribHandle : IDisposable
    {
        private ExivAttribSharedPtr* pPtr;

        public DBExivImgAttrib* op_MemberSelection()
        {
            return *(DBExivImgAttrib**)pPtr;
        }

        public void reset()
        {
            Module1.ResetExivAttribPointer(pPtr);
        }

        /// <summary>
        /// An explicit Dispose arrives with disposing true and runs DestructPointer. False selects
        /// FinalizePointer, so the two teardown paths stay separate.
        /// </summary>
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

        public ExivAttribSharedPtr* GetPointer()
        {
            return pPtr;
        }
    }

    public unsafe partial class DBExivImgAttribWrapper : IDisposable
    {
        internal readonly ExivAttribHandle _dbAttrib;

        private void _reset()
        {
            _dbAttrib.reset();
        }

        /// <summary>
        /// Only the explicit path does any work. The pointer is reset first, and the finally still
        /// disposes the handle if the reset throws.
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
                    ((IDisposable)_dbAttrib).Dispose();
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
