using std;

namespace DBCoreWinWrapper
{
    /// <summary>
    /// The handle's hold on the native shared pointer: a ExivAttribSharedPtr of its own on the native heap,
    /// let go of on Dispose or, when the handle was not disposed, on finalization.
    /// </summary>
    public sealed unsafe partial class ExivAttribHandle
    {
        internal ExivAttribHandle(ExivAttribSharedPtr pointer)
        {
            pPtr = SharedPointer.New(pointer);
        }

        ~ExivAttribHandle()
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
