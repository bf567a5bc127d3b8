/*
 * Wraps a native user image attribute and exposes the IDBUserImgAttribWrapper interface through
 * two steps. Each explicit interface member calls a public virtual Interface method, which calls
 * the class's own GetClause, SelectMin or SelectMax. A derived class can override the virtual
 * layer to change what interface callers receive without touching the explicit members. Disposal
 * resets and then disposes the handle.
 */
using System;
using dbcore;
using std;

namespace DBCoreWinWrapper
{
    public sealed unsafe partial class UserAttribHandle : IDisposable
    {
        private UserAttribSharedPtr* pPtr;

        public DBUserImgAttrib* op_MemberSelection()
        {
            return *(DBUserImgAttrib**)pPtr;
        }

        public UserAttribSharedPtr* GetPointer()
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

        public void reset()
        {
            Module1.ResetUserAttribPointer(pPtr);
        }
    }

    public unsafe partial class DBUserImgAttribWrapper : IDBUserImgAttribWrapper, IDisposable
    {
        private readonly UserAttribHandle _dbAttrib;

        private void _reset()
        {
            _dbAttrib.reset();
        }

        #region getters of the IDBUserImgAttribWrapper interface

        /// <summary>
        /// Creates a new handle from this wrapper's handle and writes it to the caller's variable.
        /// That handle is a separate IDisposable, which the caller disposes.
        /// </summary>
        public virtual void GetDBAttribPtr(ref UserAttribHandle pPtr)
        {
            try
            {
                pPtr = new UserAttribHandle(_dbAttrib);
            }
            finally
            {

            }
        }

        public virtual DBClauseWrapper InterfaceGetClause(UserAttributeColumnNameEnum columnName)
        {
            // Resolves to the class's own GetClause, not the explicit interface member, because
            // explicit implementations cannot be reached by simple name. That is why there is no
            // recursion.
            return GetClause(columnName);
        }

        /// <summary>
        /// Interface callers land here and are routed through the virtual layer, so an override of
        /// InterfaceGetClause also changes what they get.
        /// </summary>
        DBClauseWrapper IDBUserImgAttribWrapper.GetClause(UserAttributeColumnNameEnum columnName)
        {
            return InterfaceGetClause(columnName);
        }

        // select operation for an aggregate query (e.g. MIN), returns a clause 
        public virtual DBClauseWrapper InterfaceSelectMin(UserAttributeColumnNameEnum columnNameEnum)
        {
            return SelectMin(columnNameEnum);
        }

        /// <summary>
        /// Same routing as GetClause: the interface call goes to InterfaceSelectMin, which calls
        /// the class's SelectMin.
        /// </summary>
        DBClauseWrapper IDBUserImgAttribWrapper.SelectMin(UserAttributeColumnNameEnum columnNameEnum)
        {
            return InterfaceSelectMin(columnNameEnum);
        }

        // select operation for an aggregate query (e.g. MAX), returns a clause 
        public virtual DBClauseWrapper InterfaceSelectMax(UserAttributeColumnNameEnum columnNameEnum)
        {
            return SelectMax(columnNameEnum);
        }

        DBClauseWrapper IDBUserImgAttribWrapper.SelectMax(UserAttributeColumnNameEnum columnNameEnum)
        {
            return InterfaceSelectMax(columnNameEnum);
        }
        
        #endregion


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
