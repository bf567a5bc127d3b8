/*
 * Gets the user and EXIF attributes of an image from the reactor. It also creates two empty
 * dictionaries, keyed by long, that hold wrappers of each kind.
 */
using System.Collections.Generic;

namespace DBCoreWinWrapper
{
    public unsafe partial class ImageAttributesReactorWrapper
    {
        internal ImageAttributesReactorWrapper(ReactorHandle dbReactor)
        {
            _dbReactor = dbReactor;
            _userAttributes = new Dictionary<long, IDBUserImgAttribWrapper>();
            _exivAttributes = new Dictionary<long, DBExivImgAttribWrapper>();
        }

        /// <summary>
        /// Borrows a handle to the image, asks the reactor for the image's user attributes and
        /// wraps them in a handle of their own. The finally block disposes the borrowed image
        /// handle even when the native call throws. The returned wrapper keeps only its own
        /// attribute handle.
        /// </summary>
        private IDBUserImgAttribWrapper GetImageUserAttributes(IDBImageWrapper image)
        {
            ImageHandle imageHandle = null;
            image.GetDBImagePtr(ref imageHandle);
            try
            {
                return new DBUserImgAttribWrapper(new UserAttribHandle(_dbReactor.op_MemberSelection()->GetUserImgAttrib(imageHandle.GetPointer())));
            }
            finally
            {
                imageHandle.Dispose();
            }
        }

        /// <summary>
        /// Works the same way as the user attribute getter, but returns the image's EXIF
        /// attributes.
        /// </summary>
        private DBExivImgAttribWrapper GetImageExivAttributes(IDBImageWrapper image)
        {
            ImageHandle imageHandle = null;
            image.GetDBImagePtr(ref imageHandle);
            try
            {
                return new DBExivImgAttribWrapper(new ExivAttribHandle(_dbReactor.op_MemberSelection()->GetExivImgAttrib(imageHandle.GetPointer())));
            }
            finally
            {
                imageHandle.Dispose();
            }
        }
    }
}
