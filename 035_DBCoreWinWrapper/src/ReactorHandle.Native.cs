using std;

namespace DBCoreWinWrapper
{
    /// <summary>
    /// The handle's hold on the native shared pointer: a NativeReactorRef of its own on the native heap,
    /// let go of on Dispose or, when the handle was not disposed, on finalization.
    /// </summary>
    public sealed unsafe partial class ReactorHandle
    {
        internal ReactorHandle(NativeReactorRef pointer)
        {
            m_pPtr = SharedPointer.New(pointer);
        }

        /// <summary>
        /// A second handle on the same native object.
        /// </summary>
        public ReactorHandle(ReactorHandle other)
        {
            m_pPtr = SharedPointer.Copy(other.m_pPtr);
        }

        ~ReactorHandle()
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
