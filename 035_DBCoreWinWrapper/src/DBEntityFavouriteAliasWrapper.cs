/*
 * Wraps a native favorite-alias object. FavoriteAliasHandle owns the shared-pointer block and
 * exposes the raw object. DBFavoriteAliasWrapper reads the entity kind through Module1 and hands
 * out extra handles to the same block.
 */
using System;
using std;
using dbcore;

namespace DBCoreWinWrapper
{
    public sealed unsafe partial class FavoriteAliasHandle : IDisposable
    {
        private FavoriteAliasSharedPtr* pPtr;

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

        /// <summary>
        /// Treats the first pointer-sized word of the block as the DBEntityFavoriteAlias pointer,
        /// acting as the C++ operator-&gt; on the handle.
        /// </summary>
        public DBEntityFavoriteAlias* op_MemberSelection()
        {
            return *(DBEntityFavoriteAlias**)pPtr;
        }

        public FavoriteAliasSharedPtr* GetPointer()
        {
            return pPtr;
        }
    }

    public unsafe partial class DBFavoriteAliasWrapper : IDisposable
    {
        private readonly FavoriteAliasHandle _dbEntityFavoriteAlias;

        public unsafe DBEntityType EntityType
        {
            get
            {
                // The native kind passes through DBEntityConverter, so a kind missing from its
                // table shows up here as NotSupportedException.
                EntityType entityType = Module1.GetFavoriteAliasEntityType(_dbEntityFavoriteAlias.op_MemberSelection());
                return DBEntityConverter.ToDBEntityType(entityType);
            }
        }

        /// <summary>
        /// Builds a separate handle from this wrapper's handle and stores it in the caller's
        /// variable. That handle is its own IDisposable, so the caller disposes it apart from this
        /// wrapper.
        /// </summary>
        internal void get_FavoriteAlias(ref FavoriteAliasHandle pPtr)
        {
            try
            {
                pPtr = new FavoriteAliasHandle(_dbEntityFavoriteAlias);
            }
            finally
            {
            }
        }

        public void NoOperation()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // dispose managed resources
                try
                {
                }
                finally //try
                {
                    // destruct members
                    ((IDisposable)_dbEntityFavoriteAlias).Dispose();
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
