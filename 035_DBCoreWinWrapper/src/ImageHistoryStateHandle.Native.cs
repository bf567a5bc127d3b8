using std;

namespace DBCoreWinWrapper
{
    /// <summary>
    /// The handle's hold on the native shared pointer: a NativeHistoryStateRef of its own on the native heap,
    /// let go of on Dispose or, when the handle was not disposed, on finalization.
    /// </summary>
    public sealed unsafe partial class ImageHistoryStateHandle
    {
        internal ImageHistoryStateHandle(NativeHistoryStateRef pointer)
        {
            m_pPtr = SharedPointer.New(pointer);
        }

        /// <summary>
        /// A second handle on the same native object.
        /// </summary>
        public ImageHistoryStateHandle(ImageHistoryStateHandle other)
        {
            m_pPtr = SharedPointer.Copy(other.m_pPtr);
        }

        ~ImageHistoryStateHandle()
        {
            Dispose(false);
        }

        private void DestroyHandle()
        {
            SharedPointer.Delete(m_pPtr);
            m_pPtr = null;
        }

        private void FinalizeHandle()
        {
            DestroyHandle();
        }
    }
}
