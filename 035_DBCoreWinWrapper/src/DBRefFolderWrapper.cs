/*
 * Wraps a native reference folder. RefFolderHandle owns the shared-pointer block.
 * DBRefFolderWrapper adds a settable parent id, reports a fixed RefFolder entity type through
 * DBBaseEntity, and resets and then disposes its handle.
 */
using System;
using std;
using dbcore;

namespace DBCoreWinWrapper
{
    public sealed unsafe partial class RefFolderHandle : IDisposable
    {
        private RefFolderSharedPtr* pPtr;

        public DBRefFolder* op_MemberSelection()
        {
            return *(DBRefFolder**)pPtr;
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

        public RefFolderSharedPtr* GetPointer()
        {
            return pPtr;
        }

        public void reset()
        {
            Module1.ResetRefFolderPointer(pPtr);
        }
    }

    public unsafe partial class DBRefFolderWrapper : DBBaseEntity, IDisposable
    {
        /// <summary>
        /// Public and readonly, so outside code can reach the handle and its raw pointer but cannot
        /// replace it.
        /// </summary>
        public readonly RefFolderHandle refFolder;

        // additional property: The ID of the (real folder) parent
        private DBPathWrapper _dbPath;
        /// <summary>
        /// A plain stored value with no validation, so any Int64 is kept as given.
        /// </summary>
        private Int64 _parentId;

        public Int64 ParentId
        {
            get { return _parentId; }
            set { _parentId = value; }
        }

        private void _reset()
        {
            refFolder.reset();
        }

        public override DBEntityType EntityType
        {
            get { return DBEntityType.RefFolder; }
        }

        /// <summary>
        /// The reset runs first, and the finally disposes the handle even if the reset throws. When
        /// disposing is false, nothing happens here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    _reset();
                }
                finally
                {
                    ((IDisposable)refFolder).Dispose();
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
