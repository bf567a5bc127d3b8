/*
 * Wraps a native clause held in a shared-pointer block. ClauseHandle owns the block.
 * DBClauseWrapper combines clauses in place by passing the raw object pointers to Module1, and
 * resets and then disposes the handle when it is disposed.
 */
using System;
using std;
using dbcore;

namespace DBCoreWinWrapper
{
    public sealed unsafe partial class ClauseHandle : IDisposable
    {
        private ClauseSharedPtr* pPtr;

        public void reset()
        {
            Module1.ResetClausePointer(pPtr);
        }

        public ClauseSharedPtr* GetPointer()
        {
            return pPtr;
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
    }

    public unsafe partial class DBClauseWrapper : IDisposable
    {
        internal readonly ClauseHandle _clause;

        private void _reset()
        {
            _clause.reset();
        }

        /// <summary>
        /// Reads the first pointer-sized word of each handle's block as the DBClause pointer. It
        /// passes this clause to Module1.AddAssignClause as the target and other as the source. A
        /// null other throws before any native call, and returning this lets calls chain.
        /// </summary>
        public DBClauseWrapper op_AdditionAssignment(DBClauseWrapper other)
        {
            DBClause* otherClause = *(DBClause**)other._clause.GetPointer();
            Module1.AddAssignClause(*(DBClause**)_clause.GetPointer(), otherClause);
            return this;
        }

        /// <summary>
        /// Extracts the pointers the same way as op_AdditionAssignment, but hands the pair to
        /// Module1.OrAssignClause.
        /// </summary>
        public DBClauseWrapper op_BitwiseOrAssignment(DBClauseWrapper other)
        {
            DBClause* otherClause = *(DBClause**)other._clause.GetPointer();
            Module1.OrAssignClause(*(DBClause**)_clause.GetPointer(), otherClause);
            return this;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    _clause.reset();
                }
                finally
                {
                    ((IDisposable)_clause).Dispose();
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
