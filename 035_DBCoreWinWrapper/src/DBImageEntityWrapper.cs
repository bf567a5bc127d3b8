/*
 * Wraps a native image behind ImageHandle and lets DBImageWrapper carry extra per-image data with
 * it. That data is a user-attribute wrapper, an Exiv attribute wrapper and a path id, all stored
 * as plain settable values. Callers get their own handle to the same block through GetDBImagePtr,
 * and disposal resets and then disposes only the image handle.
 */
using System;
using std;
using dbcore;

namespace DBCoreWinWrapper
{
    public sealed unsafe partial class ImageHandle : IDisposable
    {
        private ImageSharedPtr* pPtr;

        public DBImage* op_MemberSelection()
        {
            return *(DBImage**)pPtr;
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
            Module1.ResetImagePointer(pPtr);
        }

        public ImageSharedPtr* GetPointer()
        {
            return pPtr;
        }
    }

    public unsafe partial class DBImageWrapper : IDBImageWrapper, IDisposable
    {
        private readonly ImageHandle _dbImage;
        /// <summary>
        /// Set through UserAttributes, which accepts null or any IDBUserImgAttribWrapper. This
        /// wrapper never disposes it.
        /// </summary>
        private IDBUserImgAttribWrapper _imageUserAttributes;
        private DBExivImgAttribWrapper _imageExivAttributes;
        /// <summary>
        /// A plain stored value whose setter does no validation, so zero or negative ids are kept
        /// as given.
        /// </summary>
        private Int64 _pathId;

        private void _reset()
        {
            _dbImage.reset();
        }

        // Getters and Setters of the IDBImageWrapper Interface
        #region IDBImageWrapper Getters and Setters

        public virtual IDBUserImgAttribWrapper UserAttributes
        {
            get { return _imageUserAttributes; }
            set { _imageUserAttributes = value; }
        }

        public virtual DBExivImgAttribWrapper ExivAttributes
        {
            get { return _imageExivAttributes; }
            set { _imageExivAttributes = value; }
        }

        public virtual Int64 PathId
        {
            get { return _pathId; }
            set { _pathId = value; }
        }

        #endregion

        #region IDBImageWrapper Getter Methodss

        /// <summary>
        /// Virtual, so a derived wrapper can hand out a different handle. The new handle is a
        /// separate IDisposable, and the caller must dispose it independently.
        /// </summary>
        public virtual void GetDBImagePtr(ref ImageHandle pPtr)
        {
            try
            {
                pPtr = new ImageHandle(_dbImage);
            }
            finally
            {
            }
        }

        #endregion

        /// <summary>
        /// Disposes only _dbImage. The wrappers referenced by UserAttributes and ExivAttributes are
        /// left undisposed, so whoever holds them has to dispose them separately.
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
                    ((IDisposable)_dbImage).Dispose();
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
