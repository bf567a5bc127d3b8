/*
 * Builds an EXIF attribute wrapper holding the given native handle.
 */
namespace DBCoreWinWrapper
{
    public unsafe partial class DBExivImgAttribWrapper
    {
        internal DBExivImgAttribWrapper(ExivAttribHandle dbAttrib)
        {
            _dbAttrib = dbAttrib;
        }
    }
}
