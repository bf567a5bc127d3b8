/*
 * Owns the shared-pointer block for a native image select query. op_MemberSelection reads the
 * query pointer from the block's first word, and reset passes the block to Module1. Dispose
 * chooses DestructPointer or FinalizePointer according to the disposing flag.
 */
using System;
using std;
using dbcore;

namespace DBCoreWinWrapper
{
    public sealed unsafe partial class ImgSelectQueryHandle : IDisposable
    {
        private ImgSelectQuerySharedPtr* pPtr;

        public DBImgSelectQuery* op_MemberSelection()
        {
            return *(DBImgSelectQuery**)pPtr;
        }

        public void reset()
        {
            Module1.ResetImgSelectQueryPointer(pPtr);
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

        public ImgSelectQuerySharedPtr* GetPointer()
        {
            return pPtr;
        }
    }
}
