using std;

namespace DBCoreWinWrapper
{
    /// <summary>
    /// The handle's hold on the native shared pointer: a FilterSharedPtr of its own on the native heap,
    /// let go of on Dispose or, when the handle was not disposed, on finalization.
    /// </summary>
    public sealed unsafe partial class FilterHandle
    {
        ~FilterHandle()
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
