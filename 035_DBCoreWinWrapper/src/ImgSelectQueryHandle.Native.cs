using std;

namespace DBCoreWinWrapper
{
    /// <summary>
    /// The handle's hold on the native shared pointer: a ImgSelectQuerySharedPtr of its own on the native heap,
    /// let go of on Dispose or, when the handle was not disposed, on finalization.
    /// </summary>
    public sealed unsafe partial class ImgSelectQueryHandle
    {
        internal ImgSelectQueryHandle(ImgSelectQuerySharedPtr pointer)
        {
            pPtr = SharedPointer.New(pointer);
        }

        ~ImgSelectQueryHandle()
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
