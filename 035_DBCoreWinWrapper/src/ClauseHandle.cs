using std;

namespace DBCoreWinWrapper
{
    /// <summary>
    /// The handle's hold on the native shared pointer: a ClauseSharedPtr of its own on the native heap,
    /// let go of on Dispose or, when the handle was not disposed, on finalization.
    /// </summary>
    public sealed unsafe partial class ClauseHandle
    {
        internal ClauseHandle(ClauseSharedPtr pointer)
        {
            pPtr = SharedPointer.New(pointer);
        }

        ~ClauseHandle()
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
