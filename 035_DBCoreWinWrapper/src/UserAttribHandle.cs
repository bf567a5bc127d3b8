using std;

namespace DBCoreWinWrapper
{
    /// <summary>
    /// The handle's hold on the native shared pointer: a UserAttribSharedPtr of its own on the native heap,
    /// let go of on Dispose or, when the handle was not disposed, on finalization.
    /// </summary>
    public sealed unsafe partial class UserAttribHandle
    {
        internal UserAttribHandle(UserAttribSharedPtr pointer)
        {
            pPtr = SharedPointer.New(pointer);
        }

        /// <summary>
        /// A second handle on the same native object.
        /// </summary>
        public UserAttribHandle(UserAttribHandle other)
        {
            pPtr = SharedPointer.Copy(other.pPtr);
        }

        ~UserAttribHandle()
        {
            Dispose(false);
        }

        private void DestructPointer()
        {
            SharedPointer.Delete(pPtr);
            pPtr = null;
        }

        private void FinalizePointer()
        {
            DestructPointer();
        }
    }
}
