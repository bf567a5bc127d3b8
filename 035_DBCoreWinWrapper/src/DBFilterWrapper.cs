/*
 * Wraps a native filter object. FilterHandle owns the shared-pointer block and exposes the raw
 * DBFilter. DBFilterWrapper joins the DBBaseEntity hierarchy and releases the handle when it is
 * disposed.
 */
using System;
using std;
using dbcore;

namespace DBCoreWinWrapper
{
    public sealed unsafe partial class FilterHandle : IDisposable
    {
        private FilterSharedPtr* pPtr;

        /// <summary>
        /// Reads the first pointer-sized word of the block as the DBFilter pointer, the same
        /// first-word read the other handles here make.
        /// </summary>
        public DBFilter* op_MemberSelection()
        {
            return *(DBFilter**)pPtr;
        }

        public void reset()
        {
            Module1.ResetFilterPointer(pPtr);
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

        public FilterSharedPtr* GetPointer()
        {
            return pPtr;
        }
    }

    public unsafe partial class DBFilterWrapper : DBBaseEntity, IDisposable
    {
        internal readonly FilterHandle _dbFilter;

        private void _reset()
        {
            _dbFilter.reset();
        }

        /// <summary>
        /// Fixed at Filter rather than read from the native object, so this value holds even after
        /// disposal.
        /// </summary>
        public override DBEntityType EntityType
        {
            get { return DBEntityType.Filter; }
        }

        /// <summary>
        /// The reset runs before the handle is disposed, and the finally still disposes the handle
        /// when the reset throws.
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
                    ((IDisposable)_dbFilter).Dispose();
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
