using std;

namespace DBCoreWinWrapper
{
    /// <summary>
    /// The handle's hold on the native shared pointer: a NativePreviewRef of its own on the native heap,
    /// let go of on Dispose or, when the handle was not disposed, on finalization.
    /// </summary>
    public sealed unsafe partial class PreviewHandle
    {
        ~PreviewHandle()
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
