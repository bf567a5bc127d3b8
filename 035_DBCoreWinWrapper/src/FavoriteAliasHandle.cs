using std;

namespace DBCoreWinWrapper
{
    /// <summary>
    /// The handle's hold on the native shared pointer: a FavoriteAliasSharedPtr of its own on the native heap,
    /// let go of on Dispose or, when the handle was not disposed, on finalization.
    /// </summary>
    public sealed unsafe partial class FavoriteAliasHandle
    {
        internal FavoriteAliasHandle(FavoriteAliasSharedPtr pointer)
        {
            pPtr = SharedPointer.New(pointer);
        }

        /// <summary>
        /// A second handle on the same native object.
        /// </summary>
        public FavoriteAliasHandle(FavoriteAliasHandle other)
        {
            pPtr = SharedPointer.Copy(other.pPtr);
        }

        ~FavoriteAliasHandle()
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
